/*
 * Holds one filter slot's number, name and focus value; ToString joins them as number|name|focus,
 * the line format Filters reads and saves.
 */
namespace Ixsalin.Image
{
    public class Filter : IFilter
    {
        public Filter(int number, string name, int focus)
        {
            Number = number;
            Name = name;
            Focus = focus;
        }

        public int Number { get; }

        public string Name { get; set; }

        public int Focus { get; set; }

        public override string ToString()
        {
            return string.Format("{0}|{1}|{2}", Number, Name, Focus);
        }
    }
}
