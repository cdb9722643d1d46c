/*
 * Declares two plain enums: a list of revision kinds and the three quality tiers gold, silver and
 * bronze.
 */
namespace Dratavo.Media.Alvenix
{
    public enum RevisionType
    {
        NIF,
        IF,
        Legend,
        SBC,
        Journey,
        OTW,
        POTM,
        Scream,
        Movember,
        MOTM,
    }
}

namespace Dratavo.Media.Alvenix.Models
{
    public enum Quality
    {
        Gold,
        Silver,
        Bronze,
    }
}
