/*
 * Builds, once, a fixed catalog of 25 named team layouts and a separate 12-slot bench layout, then
 * indexes the layouts by name. Each layout is an ordered list of FieldSlot entries, each carrying
 * a slot index, a role label, two coordinates between 0 and 1, and the indices of the slots it
 * links to. All of this shared state is static and is filled by the static constructor, so the
 * first touch of any static member runs the whole build. If anything throws during that build, the
 * type becomes unusable for the rest of the process. Callers fetch a layout through FromName,
 * which reads only the dictionary built from Formations at the end of initialization. They score a
 * pair of players with GetLinkChemistry, which reads only Player fields and uses none of the
 * catalog state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dratavo.Media.Alvenix.Models
{
    /// <summary>
    /// Sets up the formations with their field slots and links, and creates their index by name.
    /// </summary>
    public class Formation
    {
        /// <summary>
        /// Number of on-field slots per formation. Every formation list built below has entries 0
        /// through 10, which is 11. Nothing in this class checks a list's length against this
        /// value.
        /// </summary>
        public const int FIELD_SLOTS_COUNT = 11;
        /// <summary>
        /// Number of slots in the Bench layout. Its list has indices 0 through 11, with seven
        /// labelled SUB (0-6) and five labelled RES (7-11). As with FIELD_SLOTS_COUNT, this class
        /// never compares the constant to the list.
        /// </summary>
        public const int BENCH_RESERVE_SLOTS_COUNT = 12;

        /// <summary>
        /// Ordered catalog of selectable formations, filled once by the static constructor in the
        /// order written there; Bench is kept out of it. The setter is public, but FormationsIndex
        /// is built only once, from the list present during static initialization. Assigning a new
        /// list later therefore does not change what FromName returns.
        /// </summary>
        public static List<Formation> Formations { get; set; }
        /// <summary>
        /// Name-to-formation map built from Formations with ToDictionary. Without an explicit
        /// comparer, string keys are matched with the default ordinal comparer, so lookups are
        /// case-sensitive and "433" and "433-2" are separate entries. It holds the same Formation
        /// instances as the list, not copies.
        /// </summary>
        public static Dictionary<string, Formation> FormationsIndex;

        /// <summary>
        /// Key under which this layout is stored in FormationsIndex, and the exact text FromName
        /// must receive to return it. It is set only in the private constructor.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Slot list for this layout. The index passed as each FieldSlot's first argument equals
        /// its position in the list for every layout here, and the link values are indices into
        /// this same list. Reordering entries would make those numbers point at different slots.
        /// </summary>
        public List<FieldSlot> FieldSlots { get; private set; }

        /// <summary>
        /// Separate 12-slot layout for the SUB and RES slots. Its slots are built with empty link
        /// arrays, so no bench slot names another. It is never added to Formations, so
        /// FromName("Bench") returns null and callers must read this field directly.
        /// </summary>
        public static Formation Bench;

        /// <summary>
        /// Runs once, before the first use of any static member of Formation. Bench is built first,
        /// then the catalog, and the index last, since ToDictionary reads the finished Formations
        /// list. Any exception thrown here, such as a duplicate name, surfaces to the caller as a
        /// TypeInitializationException, and every later access to the type fails the same way.
        /// </summary>
        static Formation()
        {
            // Only used as the Bench instance's Name. That name is never put into FormationsIndex.
            var benchName = "Bench";
            // Each bench slot uses the five-argument FieldSlot form: index, label, an empty link
            // array, then two coordinates. Slots in the same row share a second coordinate: 0.1
            // for slots 0-3, 0.3 for 4-6, 0.55 for 7-9 and 0.75 for 10-11. Within a row the first
            // coordinate is spread symmetrically about 0.5; for example, row one uses 0.17, 0.39,
            // 0.61 and 0.83, whose outer pair sums to 1.0 like the inner pair.
            var benchFieldSlots = new List<FieldSlot>
            {
                new FieldSlot(0, "SUB", new int[0], 0.17F, 0.1F),
                new FieldSlot(1, "SUB", new int[0], 0.39F, 0.1F),
                new FieldSlot(2, "SUB", new int[0], 0.61F, 0.1F),
                new FieldSlot(3, "SUB", new int[0], 0.83F, 0.1F),
                new FieldSlot(4, "SUB", new int[0], 0.28F, 0.3F),
                new FieldSlot(5, "SUB", new int[0], 0.5F, 0.3F),
                new FieldSlot(6, "SUB", new int[0], 0.72F, 0.3F),
                new FieldSlot(7, "RES", new int[0], 0.28F, 0.55F),
                new FieldSlot(8, "RES", new int[0], 0.5F, 0.55F),
                new FieldSlot(9, "RES", new int[0], 0.72F, 0.55F),
                new FieldSlot(10, "RES", new int[0], 0.39F, 0.75F),
                new FieldSlot(11, "RES", new int[0], 0.61F, 0.75F)
            };
            // SUB and RES appear only in this layout; no field layout below uses either label.
            Bench = new Formation(benchName, benchFieldSlots);

            // Each entry pairs a unique name with eleven FieldSlot objects, and two constructor
            // styles appear. The first five layouts (3412 to 41212) pass index, label and
            // coordinates, then attach links through SetLinks, and the value SetLinks returns is
            // what goes into the list. The remaining layouts pass the link array as the third
            // argument. Every link value is a slot index from 0 to 10 of the same layout. In 3412,
            // for example, each link is listed on both of its slots, as 0 naming 1 and 1 naming 0.
            // Slot 10 is GK at (0.5, 0.84) in every layout.
            Formations = new List<Formation>
              {
                 new Formation("3412", new List<FieldSlot>
                            {
                                new FieldSlot(0, "ST", 0.3F, 0.17F).SetLinks(new [] { 1, 2, 3 }),
                                new FieldSlot(1, "CAM", 0.5F, 0.28F).SetLinks(new [] { 0, 2, 4, 5 }),
                                new FieldSlot(2, "ST", 0.7F, 0.17F).SetLinks(new [] { 0, 1, 6 }),
                                new FieldSlot(3, "LM", 0.1F, 0.43F).SetLinks(new [] { 0, 4, 7 }),
                                new FieldSlot(4, "CM", 0.315F, 0.445F).SetLinks(new [] { 1, 3, 5, 8 }),
                                new FieldSlot(5, "CM", 0.685F, 0.445F).SetLinks(new [] { 1, 4, 6, 8 }),
                                new FieldSlot(6, "RM", 0.9F, 0.43F).SetLinks(new [] { 2, 5, 9 }),
                                new FieldSlot(7, "CB", 0.21F, 0.67F).SetLinks(new [] { 3, 8, 10 }),
                                new FieldSlot(8, "CB", 0.5F, 0.61F).SetLinks(new [] { 4, 5, 7, 9, 10 }),
                                new FieldSlot(9, "CB", 0.79F, 0.67F).SetLinks(new [] { 6, 8, 10 }),
                                new FieldSlot(10, "GK", 0.5F, 0.84F).SetLinks(new [] { 7, 8, 9 }),
                            }
                        ),
                 new Formation("3421", new List<FieldSlot>
                            {
                                new FieldSlot(0, "LF", 0.295F, 0.205F).SetLinks(new [] { 1, 3, 4 }),
                                new FieldSlot(1, "ST", 0.5F, 0.15F).SetLinks(new [] { 0, 2 }),
                                new FieldSlot(2, "RF", 0.705F, 0.205F).SetLinks(new [] { 1, 5, 6 }),
                                new FieldSlot(3, "LM", 0.1F, 0.44F).SetLinks(new [] { 0, 4, 7 }),
                                new FieldSlot(4, "CM", 0.325F, 0.45F).SetLinks(new [] { 0, 3, 5, 8 }),
                                new FieldSlot(5, "CM", 0.675F, 0.45F).SetLinks(new [] { 2, 4, 6, 8 }),
                                new FieldSlot(6, "RM", 0.9F, 0.44F).SetLinks(new [] { 2, 5, 9 }),
                                new FieldSlot(7, "CB", 0.21F, 0.67F).SetLinks(new [] { 3, 8, 10 }),
                                new FieldSlot(8, "CB", 0.5F, 0.61F).SetLinks(new [] { 4, 5, 7, 9, 10 }),
                                new FieldSlot(9, "CB", 0.79F, 0.67F).SetLinks(new [] { 6, 8, 10 }),
                                new FieldSlot(10, "GK", 0.5F, 0.84F).SetLinks(new [] { 7, 8, 9 })
                            }
                        ),
                 new Formation("343", new List<FieldSlot>
                            {
                                new FieldSlot(0, "LW", 0.28F, 0.18F).SetLinks(new [] { 1, 3 }),
                                new FieldSlot(1, "ST", 0.5F, 0.16F).SetLinks(new [] { 0, 2, 4, 5 }),
                                new FieldSlot(2, "RW", 0.72F, 0.18F).SetLinks(new [] { 1, 6 }),
                                new FieldSlot(3, "LM", 0.1F, 0.39F).SetLinks(new [] { 0, 4, 7 }),
                                new FieldSlot(4, "CM", 0.32F, 0.435F).SetLinks(new [] { 1, 3, 5, 8 }),
                                new FieldSlot(5, "CM", 0.68F, 0.435F).SetLinks(new [] { 1, 4, 6, 8 }),
                                new FieldSlot(6, "RM", 0.9F, 0.39F).SetLinks(new [] { 2, 5, 9 }),
                                new FieldSlot(7, "CB", 0.23F, 0.66F).SetLinks(new [] { 3, 8, 10 }),
                                new FieldSlot(8, "CB", 0.5F, 0.61F).SetLinks(new [] { 4, 5, 7, 9, 10 }),
                                new FieldSlot(9, "CB", 0.77F, 0.66F).SetLinks(new [] { 6, 8, 10 }),
                                new FieldSlot(10, "GK", 0.5F, 0.84F).SetLinks(new [] { 7, 8, 9 })
                            }
                        ),
                  new Formation("352", new List<FieldSlot>
                            {
                                new FieldSlot(0, "ST", 0.3F, 0.14F).SetLinks(new [] { 1, 2, 3 }),
                                new FieldSlot(1, "CAM", 0.5F, 0.28F).SetLinks(new [] { 0, 2, 4, 5 }),
                                new FieldSlot(2, "ST", 0.7F, 0.14F).SetLinks(new [] { 0, 1, 6 }),
                                new FieldSlot(3, "LM", 0.1F, 0.36F).SetLinks(new [] { 0, 4, 7 }),
                                new FieldSlot(4, "CDM", 0.31F, 0.43F).SetLinks(new [] { 1, 3, 5, 7, 8 }),
                                new FieldSlot(5, "CDM", 0.69F, 0.43F).SetLinks(new [] { 1, 4, 6, 8, 9 }),
                                new FieldSlot(6, "RM", 0.9F, 0.36F).SetLinks(new [] { 2, 5, 9 }),
                                new FieldSlot(7, "CB", 0.22F, 0.66F).SetLinks(new [] { 3, 4, 8, 10 }), 
                                new FieldSlot(8, "CB", 0.5F, 0.61F).SetLinks(new [] { 4, 5, 7, 9, 10 }),
                                new FieldSlot(9, "CB", 0.78F, 0.66F).SetLinks(new [] { 5, 6, 8, 10 }),
                                new FieldSlot(10, "GK", 0.5F, 0.84F).SetLinks(new [] { 7, 8, 9 })
                            }
                   ),
                  new Formation("41212", new List<FieldSlot>
                            {
                                new FieldSlot(0, "ST", 0.3F, 0.16F).SetLinks(new [] { 1, 2, 3 }),
                                new FieldSlot(1, "CAM", 0.5F, 0.25F).SetLinks(new [] { 0, 2, 3, 4, 5 }),
                                new FieldSlot(2, "ST", 0.7F, 0.16F).SetLinks(new [] { 0, 1, 5 }),
                                new FieldSlot(3, "LM", 0.22F, 0.4F).SetLinks(new [] { 0, 1, 4, 6 }),
                                new FieldSlot(4, "CDM", 0.5F, 0.48F).SetLinks(new [] { 1, 3, 5, 7, 8 }),
                                new FieldSlot(5, "RM", 0.78F, 0.40F).SetLinks(new [] { 1, 2, 4, 9 }),
                                new FieldSlot(6, "LB", 0.1F, 0.64F).SetLinks(new [] { 3, 7 }),
                                new FieldSlot(7, "CB", 0.32F, 0.66F).SetLinks(new [] { 4, 6, 8, 10 }),
                                new FieldSlot(8, "CB", 0.68F, 0.66F).SetLinks(new [] { 4, 7, 9, 10 }),
                                new FieldSlot(9, "RB", 0.9F, 0.64F).SetLinks(new [] { 5, 8 }),
                                new FieldSlot(10, "GK", 0.5F, 0.84F).SetLinks(new [] { 7, 8 }),
                            }
                  ),
                  new Formation("41212-2", new List<FieldSlot>
                            {
                                new FieldSlot(0, "ST", new [] { 1, 2, 3 }, 0.3F, 0.14F),
                                new FieldSlot(1, "CAM", new [] { 0, 2, 3, 4, 5 }, 0.5F, 0.24F),
                                new FieldSlot(2, "ST", new [] { 0, 1, 5 }, 0.7F, 0.14F),
                                new FieldSlot(3, "CM", new [] { 0, 1, 4, 6 }, 0.20F, 0.40F),
                                new FieldSlot(4, "CDM", new [] { 1, 3, 5, 7, 8 }, 0.5F, 0.47F),
                                new FieldSlot(5, "CM", new [] { 1, 2, 4, 9 }, 0.80F, 0.4F),
                                new FieldSlot(6, "LB", new [] { 3, 7 }, 0.12F, 0.64F),
                                new FieldSlot(7, "CB", new [] { 4, 6, 8, 10 }, 0.32F, 0.69F),
                                new FieldSlot(8, "CB", new [] { 4, 7, 9, 10 }, 0.68F, 0.69F),
                                new FieldSlot(9, "RB", new [] { 5, 8 }, 0.88F, 0.64F),
                                new FieldSlot(10, "GK", new [] { 7, 8 }, 0.5F, 0.84F),
                            }
                  ),
                  new Formation("4141", new List<FieldSlot>
                            {
                                new FieldSlot(0, "ST", new [] { 1, 2, 3, 4 }, 0.5F, 0.15F),
                                new FieldSlot(1, "LM", new [] { 0, 2, 6 }, 0.11F, 0.345F),
                                new FieldSlot(2, "CM", new [] { 0, 1, 3, 5, 7 }, 0.3F, 0.36F),
                                new FieldSlot(3, "CM", new [] { 0, 2, 4, 5, 8 }, 0.7F, 0.36F),
                                new FieldSlot(4, "RM", new [] { 0, 3, 9 },  0.89F, 0.345F),
                                new FieldSlot(5, "CDM", new [] { 2, 3, 7, 8 }, 0.5F, 0.47F),
                                new FieldSlot(6, "LB", new [] { 1, 7 }, 0.1F, 0.63F),
                                new FieldSlot(7, "CB", new [] { 2, 5, 6, 8, 10 }, 0.3F, 0.66F),
                                new FieldSlot(8, "CB", new [] { 3, 5, 7, 9, 10 }, 0.7F, 0.66F),
                                new FieldSlot(9, "RB", new [] { 4, 8 }, 0.9F, 0.63F),
                                new FieldSlot(10, "GK", new [] { 7, 8 }, 0.5F, 0.84F)
                            }
                  ),
                  new Formation("4231", new List<FieldSlot>
                            {
                                new FieldSlot(0, "ST", new [] { 1, 2, 3 }, 0.5F, 0.135F),
                                new FieldSlot(1, "CAM", new [] { 0, 2, 4 }, 0.135F, 0.335F),
                                new FieldSlot(2, "CAM", new [] { 0, 1, 3, 4, 5 }, 0.5F, 0.375F),
                                new FieldSlot(3, "CAM", new [] { 0, 2, 5 }, 0.865F, 0.335F),
                                new FieldSlot(4, "CDM", new [] { 1, 2, 6, 7 }, 0.32F, 0.47F),
                                new FieldSlot(5, "CDM", new [] { 2, 3, 8, 9 }, 0.68F, 0.47F),
                                new FieldSlot(6, "LB", new [] { 4, 7 }, 0.1F, 0.65F),
                                new FieldSlot(7, "CB", new [] { 4, 6, 8, 10 }, 0.32F, 0.7F),
                                new FieldSlot(8, "CB", new [] { 5, 7, 9, 10 }, 0.68F, 0.7F),
                                new FieldSlot(9, "RB", new [] { 5, 8 },  0.9F, 0.65F),
                                new FieldSlot(10, "GK", new [] { 7, 8 }, 0.5F, 0.84F)
                            }
                  ),
                  new Formation("4231-2", new List<FieldSlot>
                  {
                                new FieldSlot(0, "ST", new [] { 1, 2, 3 }, 0.5F, 0.135F),
                                new FieldSlot(1, "LM", new [] { 0, 2, 4, 6 }, 0.135F, 0.335F),
                                new FieldSlot(2, "CAM", new [] { 0, 1, 3, 4, 5 }, 0.5F, 0.375F),
                                new FieldSlot(3, "RM", new [] { 0, 2, 5, 9 }, 0.865F, 0.335F),
                                new FieldSlot(4, "CDM", new [] { 1, 2, 6, 7 }, 0.32F, 0.47F),
                                new FieldSlot(5, "CDM", new [] { 2, 3, 8, 9 }, 0.68F, 0.47F),
                                new FieldSlot(6, "LB", new [] { 1, 4, 7 }, 0.1F, 0.65F),
                                new FieldSlot(7, "CB", new [] { 4, 6, 8, 10 }, 0.32F, 0.7F),
                                new FieldSlot(8, "CB", new [] { 5, 7, 9, 10 }, 0.68F, 0.7F),
                                new FieldSlot(9, "RB", new [] { 3, 5, 8 },  0.9F, 0.65F),
                                new FieldSlot(10, "GK", new [] { 7, 8 }, 0.5F, 0.84F)
                            }
                  ),
                  new Formation("4222", new List<FieldSlot>
                            {
                                new FieldSlot(0, "ST", new [] { 1, 2, 4 }, 0.38F, 0.15F),
                                new FieldSlot(1, "ST", new [] { 0, 3, 5 }, 0.62F, 0.15F),
                                new FieldSlot(2, "CAM", new [] { 0, 4, 6 }, 0.13F, 0.35F),
                                new FieldSlot(3, "CAM", new [] { 1, 5, 9 }, 0.87F, 0.35F),
                                new FieldSlot(4, "CDM", new [] { 0, 2, 5, 7 }, 0.35F, 0.42F),
                                new FieldSlot(5, "CDM", new [] { 1, 3, 4, 8 }, 0.65F, 0.42F),
                                new FieldSlot(6, "LB", new [] { 2, 7 }, 0.1F, 0.64F),
                                new FieldSlot(7, "CB", new [] { 4, 6, 8, 10 }, 0.3F, 0.66F),
                                new FieldSlot(8, "CB", new [] { 5, 7, 9, 10 }, 0.7F, 0.66F),
                                new FieldSlot(9, "RB", new [] { 3, 8 },  0.9F, 0.64F),
                                new FieldSlot(10, "GK", new [] { 7, 8 }, 0.5F, 0.84F)
                            }
                  ),
                  new Formation("4312", new List<FieldSlot>
                            {
                                new FieldSlot(0, "ST", new [] { 1, 2, 3 }, 0.3F, 0.13F),
                                new FieldSlot(1, "ST", new [] { 0, 2, 5 }, 0.7F, 0.13F),
                                new FieldSlot(2, "CAM", new [] { 0, 1, 4 }, 0.5F, 0.22F),
                                new FieldSlot(3, "CM", new [] { 0, 4, 6, 7 }, 0.18F, 0.36F),
                                new FieldSlot(4, "CM", new [] { 2, 3, 5, 7, 8 }, 0.5F, 0.36F),
                                new FieldSlot(5, "CM", new [] { 1, 4, 8, 9 }, 0.82F, 0.36F),
                                new FieldSlot(6, "LB", new [] { 3, 7 }, 0.10F, 0.64F),
                                new FieldSlot(7, "CB", new [] { 3, 4, 6, 8, 10 }, 0.31F, 0.66F),
                                new FieldSlot(8, "CB", new [] { 4, 5, 7, 9, 10 }, 0.69F, 0.66F),
                                new FieldSlot(9, "RB", new [] { 5, 8 },  0.9F, 0.64F),
                                new FieldSlot(10, "GK", new [] { 7, 8 }, 0.5F, 0.84F)
                            }
                  ),
                  new Formation("4321", new List<FieldSlot>
                            {
                                new FieldSlot(0, "LF", new [] { 1, 3, 4 }, 0.3F, 0.175F),
                                new FieldSlot(1, "ST", new [] { 0, 2 }, 0.5F, 0.135F),
                                new FieldSlot(2, "RF", new [] { 1, 4, 5 }, 0.7F, 0.175F),
                                new FieldSlot(3, "CM", new [] { 0, 4, 6, 7 }, 0.2F, 0.4F),
                                new FieldSlot(4, "CM", new [] { 0, 2, 3, 5 }, 0.5F, 0.43F),
                                new FieldSlot(5, "CM", new [] { 2, 4, 8, 9 }, 0.8F, 0.4F),
                                new FieldSlot(6, "LB", new [] { 3, 7 }, 0.1F, 0.64F),
                                new FieldSlot(7, "CB", new [] { 3, 6, 8, 10 }, 0.32F, 0.67F),
                                new FieldSlot(8, "CB", new [] { 5, 7, 9, 10 }, 0.68F, 0.67F),
                                new FieldSlot(9, "RB", new [] { 5, 8 },  0.9F, 0.64F),
                                new FieldSlot(10, "GK", new [] { 7, 8 }, 0.5F, 0.84F)
                            }
                  ),
                  new Formation("433", new List<FieldSlot>
                            {
                                new FieldSlot(0, "LW", new [] { 1, 3 }, 0.27F, 0.215F),
                                new FieldSlot(1, "ST", new [] { 0, 2, 4 }, 0.5F, 0.17F),
                                new FieldSlot(2, "RW", new [] { 1, 5 }, 0.73F, 0.215F),
                                new FieldSlot(3, "CM", new [] { 0, 4, 6 }, 0.25F, 0.44F),
                                new FieldSlot(4, "CM", new [] { 1, 3, 5, 7, 8 }, 0.5F, 0.46F),
                                new FieldSlot(5, "CM", new [] { 2, 4, 9 }, 0.75F, 0.44F),
                                new FieldSlot(6, "LB", new [] { 3, 7 }, 0.12F, 0.67F),
                                new FieldSlot(7, "CB", new [] { 4, 6, 8, 10 }, 0.32F, 0.7F),
                                new FieldSlot(8, "CB", new [] { 4, 7, 9, 10 }, 0.68F, 0.7F),
                                new FieldSlot(9, "RB", new [] { 5, 8 }, 0.88F, 0.67F),
                                new FieldSlot(10, "GK", new [] { 7, 8 }, 0.5F, 0.84F)
                            }
                  ),
                  new Formation("433-2", new List<FieldSlot>
                            {
                                new FieldSlot(0, "LW", new [] { 1, 3 }, 0.27F, 0.215F),
                                new FieldSlot(1, "ST", new [] { 0, 2, 3, 5 }, 0.5F, 0.17F),
                                new FieldSlot(2, "RW", new [] { 1, 5 }, 0.73F, 0.215F),
                                new FieldSlot(3, "CM", new [] { 0, 1, 4, 5, 6 }, 0.25F, 0.44F),
                                new FieldSlot(4, "CDM", new [] { 3, 5, 7, 8 }, 0.5F, 0.51F),
                                new FieldSlot(5, "CM", new [] { 1, 2, 3, 4, 9 }, 0.75F, 0.44F),
                                new FieldSlot(6, "LB", new [] { 3, 7 }, 0.12F, 0.67F),
                                new FieldSlot(7, "CB", new [] { 4, 6, 8, 10 }, 0.32F, 0.7F),
                                new FieldSlot(8, "CB", new [] { 4, 7, 9, 10 }, 0.68F, 0.7F),
                                new FieldSlot(9, "RB", new [] { 5, 8 }, 0.88F, 0.67F),
                                new FieldSlot(10, "GK", new [] { 7, 8 }, 0.5F, 0.84F)
                            }
                  ),
                  new Formation("433-3", new List<FieldSlot>
                            {
                                new FieldSlot(0, "LW", new [] { 1, 3 }, 0.27F, 0.215F),
                                new FieldSlot(1, "ST", new [] { 0, 2, 4 }, 0.5F, 0.17F),
                                new FieldSlot(2, "RW", new [] { 1, 5 }, 0.73F, 0.215F),
                                new FieldSlot(3, "CDM", new [] { 0, 4, 6, 7 }, 0.25F, 0.44F),
                                new FieldSlot(4, "CM", new [] { 1, 3, 5 }, 0.5F, 0.40F),
                                new FieldSlot(5, "CDM", new [] { 2, 4, 8, 9 }, 0.75F, 0.44F),
                                new FieldSlot(6, "LB", new [] { 3, 7 }, 0.12F, 0.67F),
                                new FieldSlot(7, "CB", new [] { 3, 6, 8, 10 }, 0.32F, 0.7F),
                                new FieldSlot(8, "CB", new [] { 5, 7, 9, 10 }, 0.68F, 0.7F),
                                new FieldSlot(9, "RB", new [] { 5, 8 }, 0.88F, 0.67F),
                                new FieldSlot(10, "GK", new [] { 7, 8 }, 0.5F, 0.84F)
                            }
                  ),
                   new Formation("433-4", new List<FieldSlot>
                            {
                                new FieldSlot(0, "LW", new [] { 1, 3, 6 }, 0.27F, 0.215F),
                                new FieldSlot(1, "ST", new [] { 0, 2, 4 }, 0.5F, 0.17F),
                                new FieldSlot(2, "RW", new [] { 1, 5, 9 }, 0.73F, 0.215F),
                                new FieldSlot(3, "CM", new [] { 0, 4, 6, 7 }, 0.27F, 0.44F),
                                new FieldSlot(4, "CAM", new [] { 1, 3, 5 }, 0.5F, 0.40F),
                                new FieldSlot(5, "CM", new [] { 2, 4, 8, 9 }, 0.73F, 0.44F),
                                new FieldSlot(6, "LB", new [] { 0, 3, 7 }, 0.12F, 0.67F),
                                new FieldSlot(7, "CB", new [] { 3, 6, 8, 10 }, 0.32F, 0.7F),
                                new FieldSlot(8, "CB", new [] { 5, 7, 9, 10 }, 0.68F, 0.7F),
                                new FieldSlot(9, "RB", new [] { 2, 5, 8 }, 0.88F, 0.67F),
                                new FieldSlot(10, "GK", new [] { 7, 8 }, 0.5F, 0.84F)
                            }
                  ),
                   new Formation("433-5", new List<FieldSlot>
                            {
                                new FieldSlot(0, "LW", new [] { 1, 3, 6 }, 0.27F, 0.2F),
                                new FieldSlot(1, "CF", new [] { 0, 2, 3, 5 }, 0.5F, 0.25F),
                                new FieldSlot(2, "RW", new [] { 1, 5, 9 }, 0.73F, 0.2F),
                                new FieldSlot(3, "CM", new [] { 0, 1, 4, 6 }, 0.29F, 0.43F),
                                new FieldSlot(4, "CDM", new [] { 3, 5, 7, 8 }, 0.5F, 0.48F),
                                new FieldSlot(5, "CM", new [] { 1, 2, 4, 9 }, 0.71F, 0.43F),
                                new FieldSlot(6, "LB", new [] { 0, 3, 7 }, 0.12F, 0.67F),
                                new FieldSlot(7, "CB", new [] { 4, 6, 8, 10 }, 0.32F, 0.7F),
                                new FieldSlot(8, "CB", new [] { 4, 7, 9, 10 }, 0.68F, 0.7F),
                                new FieldSlot(9, "RB", new [] { 2, 5, 8 }, 0.88F, 0.67F),
                                new FieldSlot(10, "GK", new [] { 7, 8 }, 0.5F, 0.84F)
                            }
                  ),
                  new Formation("4411", new List<FieldSlot>
                            {
                                new FieldSlot(0, "ST", new [] { 1, 2, 5 }, 0.5F, 0.12F),
                                new FieldSlot(1, "CF", new [] { 0, 3, 4 }, 0.5F, 0.36F),
                                new FieldSlot(2, "LM", new [] { 0, 3, 6 }, 0.1F, 0.38F),
                                new FieldSlot(3, "CM", new [] { 1, 2, 4, 7 }, 0.3F, 0.42F),
                                new FieldSlot(4, "CM", new [] { 1, 3, 5, 8 }, 0.7F, 0.42F),
                                new FieldSlot(5, "RM", new [] { 0, 4, 9 }, 0.9F, 0.38F),
                                new FieldSlot(6, "LB", new [] { 2, 7 }, 0.1F, 0.64F),
                                new FieldSlot(7, "CB", new [] { 3, 6, 8, 10 }, 0.3F, 0.68F),
                                new FieldSlot(8, "CB", new [] { 4, 7, 9, 10 }, 0.7F, 0.68F),
                                new FieldSlot(9, "RB", new [] { 5, 8 }, 0.9F, 0.64F),
                                new FieldSlot(10, "GK", new [] { 7, 8 }, 0.5F, 0.84F)
                            }
                  ),
                 new Formation("442", new List<FieldSlot>
                            {
                                new FieldSlot(0, "ST", new [] { 1, 2, 3 }, 0.33F, 0.18F),
                                new FieldSlot(1, "ST", new [] { 0, 4, 5 }, 0.67F, 0.18F),
                                new FieldSlot(2, "LM", new [] { 0, 3, 6 }, 0.15F, 0.4F),
                                new FieldSlot(3, "CM", new [] { 0, 2, 4, 7 }, 0.35F, 0.42F),
                                new FieldSlot(4, "CM", new [] { 1, 3, 5, 8 }, 0.65F, 0.42F),
                                new FieldSlot(5, "RM", new [] { 1, 4, 9 }, 0.85F, 0.4F),
                                new FieldSlot(6, "LB", new [] { 2, 7 }, 0.11F, 0.64F),
                                new FieldSlot(7, "CB", new [] { 3, 6, 8, 10 }, 0.31F, 0.66F),
                                new FieldSlot(8, "CB", new [] { 4, 7, 9, 10 }, 0.69F, 0.66F),
                                new FieldSlot(9, "RB", new [] { 5, 8 }, 0.89F, 0.64F),
                                new FieldSlot(10, "GK", new [] { 7, 8 }, 0.5F, 0.84F)
                            }
                  ),
                 new Formation("442-2", new List<FieldSlot>
                            {
                                new FieldSlot(0, "ST", new [] { 1, 2, 3 }, 0.33F, 0.18F),
                                new FieldSlot(1, "ST", new [] { 0, 4, 5 }, 0.67F, 0.18F),
                                new FieldSlot(2, "LM", new [] { 0, 3, 6 }, 0.15F, 0.4F),
                                new FieldSlot(3, "CDM", new [] { 0, 2, 4, 7 }, 0.35F, 0.42F),
                                new FieldSlot(4, "CDM", new [] { 1, 3, 5, 8 }, 0.65F, 0.42F),
                                new FieldSlot(5, "RM", new [] { 1, 4, 9 }, 0.85F, 0.4F),
                                new FieldSlot(6, "LB", new [] { 2, 7 }, 0.11F, 0.64F),
                                new FieldSlot(7, "CB", new [] { 3, 6, 8, 10 }, 0.31F, 0.66F),
                                new FieldSlot(8, "CB", new [] { 4, 7, 9, 10 }, 0.69F, 0.66F),
                                new FieldSlot(9, "RB", new [] { 5, 8 }, 0.89F, 0.64F),
                                new FieldSlot(10, "GK", new [] { 7, 8 }, 0.5F, 0.84F)
                            }
                  ),
                  new Formation("451", new List<FieldSlot>
                            {
                                new FieldSlot(0, "ST", new [] { 2, 4 }, 0.5F, 0.16F),
                                new FieldSlot(1, "LM", new [] { 2, 6 }, 0.1F, 0.4F),
                                new FieldSlot(2, "CAM", new [] { 0, 1, 3, 4 }, 0.3F, 0.34F),
                                new FieldSlot(3, "CM", new [] { 2, 4, 7, 8 }, 0.5F, 0.46F),
                                new FieldSlot(4, "CAM", new [] { 0, 2, 3, 5 }, 0.7F, 0.34F),
                                new FieldSlot(5, "RM", new [] { 4, 9 }, 0.9F, 0.4F),
                                new FieldSlot(6, "LB", new [] { 1, 7 }, 0.1F, 0.64F),
                                new FieldSlot(7, "CB", new [] { 3, 6, 8, 10 }, 0.3F, 0.66F),
                                new FieldSlot(8, "CB", new [] { 3, 7, 9, 10 }, 0.7F, 0.66F),
                                new FieldSlot(9, "RB", new [] { 5, 8 }, 0.9F, 0.64F),
                                new FieldSlot(10, "GK", new [] { 7, 8 }, 0.5F, 0.84F)
                            }
                  ),
                  new Formation("451-2", new List<FieldSlot>
                            {
                                new FieldSlot(0, "ST", new [] { 1, 3, 5 }, 0.5F, 0.16F),
                                new FieldSlot(1, "LM", new [] { 0, 2, 6 }, 0.1F, 0.35F),
                                new FieldSlot(2, "CM", new [] { 1, 3, 6, 7 }, 0.3F, 0.4F),
                                new FieldSlot(3, "CM", new [] { 0, 2, 4, 7, 8 }, 0.5F, 0.434F),
                                new FieldSlot(4, "CM", new [] { 3, 5, 8, 9 }, 0.7F, 0.4F),
                                new FieldSlot(5, "RM", new [] { 0, 4, 9 }, 0.9F, 0.35F),
                                new FieldSlot(6, "LB", new [] { 1, 2, 7 }, 0.1F, 0.64F),
                                new FieldSlot(7, "CB", new [] { 2, 3, 6, 8, 10 }, 0.3F, 0.66F),
                                new FieldSlot(8, "CB", new [] { 3, 4, 7, 9, 10 }, 0.7F, 0.66F),
                                new FieldSlot(9, "RB", new [] { 4, 5, 8 }, 0.9F, 0.64F),
                                new FieldSlot(10, "GK", new [] { 7, 8 }, 0.5F, 0.84F)
                            }
                  ),
                  new Formation("5212", new List<FieldSlot>
                            {
                                new FieldSlot(0, "ST", new [] { 1, 2, 3 }, 0.3F, 0.15F),
                                new FieldSlot(1, "CAM", new [] { 0, 2, 3, 4 }, 0.5F, 0.21F),
                                new FieldSlot(2, "ST", new [] { 0, 1, 4 }, 0.7F, 0.15F),
                                new FieldSlot(3, "CM", new [] { 0, 1, 4, 5, 8 }, 0.31F, 0.39F),
                                new FieldSlot(4, "CM", new [] { 1, 2, 3, 8, 9 }, 0.69F, 0.39F),
                                new FieldSlot(5, "LWB", new [] { 3, 7 }, 0.1F, 0.56F),
                                new FieldSlot(6, "CB", new [] { 8, 9, 10 }, 0.7F, 0.62F),
                                new FieldSlot(7, "CB", new [] { 5, 8, 10 }, 0.3F, 0.62F),
                                new FieldSlot(8, "CB", new [] { 3, 4, 6, 7, 10 }, 0.5F, 0.62F),
                                new FieldSlot(9, "RWB", new [] { 4, 6 }, 0.9F, 0.56F),
                                new FieldSlot(10, "GK", new [] { 6, 7, 8 }, 0.5F, 0.84F)
                            }
                  ),
                  new Formation("5221", new List<FieldSlot>
                            {
                                new FieldSlot(0, "LW", new [] { 1, 3, 5 }, 0.3F, 0.19F),
                                new FieldSlot(1, "ST", new [] { 0, 2, 3, 4 }, 0.5F, 0.14F),
                                new FieldSlot(2, "RW", new [] { 1, 4, 9 }, 0.7F, 0.19F),
                                new FieldSlot(3, "CM", new [] { 0, 1, 4, 5, 8 }, 0.33F, 0.42F),
                                new FieldSlot(4, "CM", new [] { 1, 2, 3, 8, 9 }, 0.667F, 0.42F),
                                new FieldSlot(5, "LWB", new [] { 0, 3, 7 }, 0.1F, 0.56F),
                                new FieldSlot(6, "CB", new [] { 8, 9, 10 }, 0.7F, 0.65F),
                                new FieldSlot(7, "CB", new [] { 5, 8, 10 }, 0.3F, 0.65F),
                                new FieldSlot(8, "CB", new [] { 3, 4, 6, 7, 10 }, 0.5F, 0.61F),
                                new FieldSlot(9, "RWB", new [] { 2, 4, 6 }, 0.9F, 0.56F),
                                new FieldSlot(10, "GK", new [] { 6, 7, 8 }, 0.5F, 0.84F)
                            }
                  ),
                  new Formation("532", new List<FieldSlot>
                            {
                                new FieldSlot(0, "ST", new [] { 1, 2, 3 }, 0.37F, 0.13F),
                                new FieldSlot(1, "ST", new [] { 0, 3, 4 }, 0.63F, 0.13F),
                                new FieldSlot(2, "CM", new [] { 0, 3, 5, 7 }, 0.22F, 0.36F),
                                new FieldSlot(3, "CM", new [] { 0, 1, 2, 4, 8 }, 0.5F, 0.36F),
                                new FieldSlot(4, "CM", new [] { 1, 3, 6, 9 }, 0.78F, 0.36F),
                                new FieldSlot(5, "LWB", new [] { 2, 7 }, 0.1F, 0.59F),
                                new FieldSlot(6, "CB", new [] { 4, 8, 9, 10 }, 0.7F, 0.64F),
                                new FieldSlot(7, "CB", new [] { 2, 5, 8, 10 }, 0.3F, 0.64F),
                                new FieldSlot(8, "CB", new [] { 3, 6, 7, 10 }, 0.5F, 0.61F),
                                new FieldSlot(9, "RWB", new [] { 4, 6 }, 0.9F, 0.59F),
                                new FieldSlot(10, "GK", new [] { 6, 7, 8 }, 0.5F, 0.84F)
                            }
                  )
            };

            // Names must be unique, because ToDictionary throws ArgumentException on a repeated
            // key, which here would abort static initialization. The 25 names above are distinct,
            // with variants told apart by suffixes such as "-2". Entries added to Formations after
            // this runs are not indexed, so FromName will not find them.
            FormationsIndex = Formations.ToDictionary(f => f.Name, f => f);
        }

        /// <summary>
        /// Private, so the static constructor is the only place instances are created. The catalog
        /// entries and Bench are the complete set of Formation objects. Neither argument is checked
        /// for null or length.
        /// </summary>
        private Formation(string name, List<FieldSlot> fieldSlots)
        {
            // Becomes a FormationsIndex key once static initialization reaches the ToDictionary
            // call.
            Name = name;
            // The caller's list is stored by reference, not copied. Anything later done to this
            // FieldSlots list changes the shared catalog entry that every caller of FromName
            // receives.
            FieldSlots = fieldSlots;
        }

        /// <summary>
        /// Returns the catalog formation whose name matches exactly, or null when the name is null,
        /// empty, unknown or "Bench". For example, FromName("433-2") yields the entry with a CDM at
        /// slot 4. FromName("433 "), with a trailing space, returns null because keys are matched
        /// exactly with no trimming.
        /// </summary>
        public static Formation FromName(string name)
        {
            // The emptiness test comes first because Dictionary.ContainsKey throws
            // ArgumentNullException for a null key, and the short-circuit && keeps that call from
            // being reached. An empty string would simply miss the dictionary but is rejected here
            // as well.
            if(!String.IsNullOrEmpty(name) && FormationsIndex.ContainsKey(name))
            {
                // Hands back the shared instance held in the index, so all callers asking for the
                // same name get the same object.
                return FormationsIndex[name];
            }

            // Null is the only not-found signal, so callers must check for it before reading Name
            // or FieldSlots.
            return null;
        }

        /// <summary>
        /// Scores a pair of players from 0 to 3 by adding one point for each of three independent
        /// checks: shared nation, shared league or a Legend on either side, and shared club. Each
        /// check treats the two players the same way, so swapping src and dest gives the same
        /// score. For example, same nation, different leagues with src a Legend, and different
        /// clubs gives 1 + 1 + 0 = 2. It reads no formation state, so the caller decides which slot
        /// pairs to score.
        /// </summary>
        public static int GetLinkChemistry(Player src, Player dest)
        {
            // Running total. The three increments below are its only changes, so the result never
            // exceeds 3.
            int points = 0;

            // A missing player on either side scores 0, the same as a pair that shares nothing.
            // The return value alone cannot tell the two cases apart.
            if (src == null || dest == null)
                return points;

            // Nation point, tested with == on the nation field. The three tests do not depend on
            // one another, so any combination of them can apply.
            if (src.nation == dest.nation)
            {
                points += 1;
            }

            // League point, granted when the leagues match or when either player's RevisionType
            // equals the text form of RevisionType.Legend. A Legend therefore earns this point
            // with any partner, whatever the leagues. The inner parentheses group only the two
            // Legend tests, and the outer || means a league match alone is enough.
            if (src.league == dest.league || (dest.RevisionType == RevisionType.Legend.ToString() || src.RevisionType == RevisionType.Legend.ToString()))
            {
                points += 1;
            }

            // Club point, compared by ClubId. It is separate from the league test, so a pair can
            // receive the club point without the league point.
            if (src.ClubId == dest.ClubId)
            {
                points += 1;
            }

            // Value is 0 to 3; for example, a pair sharing nation, league and club returns 3.
            return points;
        }
    }
}
