/*
 * Contract for opening location settings and requesting permissions, reported as a bool.
 */
namespace Beldator.Interfaces
{
    public interface IGps
    {
        void OpenSettings();
        bool RequestPermissions();
    }
}
