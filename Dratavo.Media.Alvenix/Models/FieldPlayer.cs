/*
 * Holds one placed player's loyalty, chemistry and position; Copy returns a shallow memberwise
 * clone.
 */
namespace Dratavo.Media.Alvenix.Models
{
    public class FieldPlayer
    {
        public Player Player;
        public bool IsLoyal;
        public int Chemistry;
        public string Position;

        public FieldPlayer Copy()
        {
            return (FieldPlayer)MemberwiseClone();
        }
    }
}
