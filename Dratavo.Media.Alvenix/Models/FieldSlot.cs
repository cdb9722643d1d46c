/*
 * Describes one formation slot: its number, position label, drawing offsets and the numbers of the
 * slots it links to. The first constructor leaves Links null until SetLinks is called, and
 * SetLinks returns the same instance for chaining. The second constructor requires a non-null
 * array.
 */
namespace Dratavo.Media.Alvenix.Models
{
    public class FieldSlot
    {
        public FieldSlot(int slot, string position, float offsetX, float offsetY)
        {
            Slot = slot;
            Position = position;
            OffsetX = offsetX;
            OffsetY = offsetY;
        }

        public FieldSlot(int slot, string position, int[] linkedSlots, float offsetX, float offsetY)
        {
            if (linkedSlots == null)
            {
                throw new System.ArgumentNullException("linkedSlots");
            }

            Slot = slot;
            Position = position;
            Links = linkedSlots;
            OffsetX = offsetX;
            OffsetY = offsetY;
        }

        public int Slot { get; private set; }
        public string Position { get; private set; }
        public int[] Links { get; private set; }
        public float OffsetX { get; private set; }
        public float OffsetY { get; private set; }

        public FieldSlot SetLinks(params int[] links)
        {
            Links = links;
            return this;
        }
    }
}
