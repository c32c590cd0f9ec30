/*
 * Pairs an integer id with a name, both set once by the constructor; ToString shows the name.
 */
namespace GarnoRen
{
    public class ComboItem
    {
        public int ItemId { get; private set; }
        public string ItemName { get; private set; }

        public ComboItem(int id, string name)
        {
            ItemId = id;
            ItemName = name;
        }

        /// <summary>
        /// Returns the name as passed to the constructor, null included.
        /// </summary>
        public override string ToString()
        {
            return ItemName;
        }
    }
}
