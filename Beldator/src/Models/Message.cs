/*
 * Plain title and value pair with a parameterless constructor.
 */
namespace Beldator.Models
{
    public class Message
    {
        public  Message() { }
        public string Title { get; set; }
        public string Value { get; set; }
    }
}
