/*
 * Turns a Player into six labelled groups of attribute rows. StatItem holds one row as display
 * text, with an optional integer and icon. ItemGroup holds a titled list with one headline value.
 * GetStatGroups fills each group from the player's individual attributes and takes each headline
 * from the matching attr1 to attr6 value rather than averaging the rows.
 */
using Dratavo.Media.Alvenix.Models;
using System.Collections.Generic;
namespace Dratavo.Media.Alvenix
{
    public class ItemGroup
    {
        public ItemGroup(string name, List<StatItem> items)
        {
            GroupName = name;
            Stats = items;
            // With no items, GroupValue stays 0. Otherwise it sums only the rows that have an
            // IntValue but divides by all rows, so text-only rows pull it down: 80, 71 and a text
            // row give 151 / 3 = 50.
            if (items.Count > 0)
            {
                int value = 0;
                foreach (var item in items)
                {
                    if (item.IntValue != null)
                    {
                        value += (int)item.IntValue;
                    }
                }
                GroupValue = value / items.Count;
            }
        }

        /// <summary>
        /// Takes the headline value as given and does not check it against the rows.
        /// </summary>
        public ItemGroup(string name, int value, List<StatItem> items)
        {
            GroupName = name;
            GroupValue = value;
            Stats = items;
        }

        public string GroupName { get; private set; }
        public int GroupValue { get; private set; }
        public List<StatItem> Stats { get; private set; }
    }

    public class StatItem
    {
        /// <summary>
        /// Text-only rows leave IntValue null, so the averaging ItemGroup constructor skips their
        /// value while still counting them.
        /// </summary>
        public StatItem(string label, string value)
        {
            Label = label;
            Value = value;
            IntValue = null;
        }

        public StatItem(string label, string value, string iconUrl)
        {
            Label = label;
            Value = value;
            IntValue = null;
            IconUrl = iconUrl;
        }

        /// <summary>
        /// Keeps both forms: Value as decimal text for display, and IntValue for averaging.
        /// </summary>
        public StatItem(string label, int value)
        {
            Label = label;
            Value = value.ToString();
            IntValue = value;
        }

        public string Label { get; set; }
        public string Value { get; set; }
        public int? IntValue { get; set; }
        public string IconUrl { get; set; }
    }

    public static class PlayerDetailStatItems
    {
        /// <summary>
        /// Builds new lists on every call; nothing is cached or shared between calls.
        /// </summary>
        public static List<ItemGroup> GetStatGroups(Player player)
        {
            var paceItems = new List<StatItem>()
            {
                new StatItem("Acceleration", player.acceleration),
                new StatItem("Sprint Speed", player.sprintspeed),
            };
            var shootingItems = new List<StatItem>()
            {
                new StatItem("Positioning", player.positioning),
                new StatItem("Finishing", player.finishing),
                new StatItem("Shot Power", player.shotpower),
                new StatItem("Long Shots", player.longshots),
                new StatItem("Volleys", player.volleys),
                new StatItem("Penalties", player.penalties),
            };
            var passingItems = new List<StatItem>()
            {
                new StatItem("Vision", player.vision),
                new StatItem("Crossing", player.crossing),
                new StatItem("Free Kick", player.freekickaccuracy),
                new StatItem("Short Passing", player.shortpassing),
                new StatItem("Long Passing", player.longpassing),
                new StatItem("Curve", player.curve),
            };
            var dribblingItems = new List<StatItem>()
            {
                new StatItem("Agility", player.agility),
                new StatItem("Balance", player.balance),
                new StatItem("Reactions", player.reactions),
                new StatItem("Ball Control", player.ballcontrol),
                new StatItem("Dribbling", player.dribbling),
            };
            var defendingItems = new List<StatItem>()
            {
                new StatItem("Interceptions", player.interceptions),
                new StatItem("Heading", player.headingaccuracy),
                new StatItem("Marking", player.marking),
                new StatItem("Standing Tackle", player.standingtackle),
                new StatItem("Sliding Tackle", player.slidingtackle),
            };
            var physicalItems = new List<StatItem>()
            {
                new StatItem("Jumping", player.jumping),
                new StatItem("Stamina", player.stamina),
                new StatItem("Strength", player.strength),
                new StatItem("Aggression", player.aggression),
            };

            // Group order is fixed as pace, shooting, passing, dribbling, defending and physical,
            // and attr1 through attr6 are paired with those lists in turn. Changing one side means
            // changing the other.
            return new List<ItemGroup>
            {
                new ItemGroup("PACE", player.attr1, paceItems),
                new ItemGroup("SHOOTING", player.attr2, shootingItems),
                new ItemGroup("PASSING", player.attr3, passingItems),
                new ItemGroup("DRIBBLING", player.attr4, dribblingItems),
                new ItemGroup("DEFENDING", player.attr5, defendingItems),
                new ItemGroup("PHYSICAL", player.attr6, physicalItems),
            };
        }
    }
}
