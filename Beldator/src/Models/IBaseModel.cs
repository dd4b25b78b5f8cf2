/*
 * Models implement SetID so OnceAsync can store each record's database key.
 */
namespace Beldator.Models {
    public interface IBaseModel {
        void SetID(string id);
    }
}
