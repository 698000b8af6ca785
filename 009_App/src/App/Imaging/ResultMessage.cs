/*
 * Holds a titled text message of kind Message, storing one particular resource string as empty
 * text.
 */
namespace App.Imaging
{
    public class ResultMessage : NamedResultBase, IValueReader
    {
        private string message;

        public ResultMessage(string title, string value)
            : base(ItemKind.Message, title)
        {
            // Compared by value, so an equal string from any source is replaced.
            if (value == EncodedResources.GetString(4362))
            {
                value = string.Empty;
            }

            this.message = value;
        }

        public override string ToString()
        {
            return string.Format(EncodedResources.GetString(4331), this.Title, this.message);
        }

        public string Message
        {
            get
            {
                return this.message;
            }
        }
    }
}
