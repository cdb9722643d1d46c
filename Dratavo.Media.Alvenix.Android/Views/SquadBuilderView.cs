/*
 * A custom view that draws a squad's formation. It can draw a dot for each field slot and a line
 * for each link between slots, coloured by the two players' link chemistry. Positions are
 * fractions of the canvas size, and y is moved down by half a card height. Each link is drawn once
 * per frame, tracked in _drawnLines under its lower slot number. Nothing is drawn until Squad and
 * its Formation are set, and setting these auto-properties does not redraw the view by itself.
 */
namespace Dratavo.Media.Alvenix.Android.Views {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Dratavo.Media.Alvenix.Models;
    using global::Android.Content;
    using global::Android.Graphics;
    using global::Android.Util;
    using global::Android.Views;
    using Dratavo.Media.Common.Android.Extensions;

    public class SquadBuilderView : View
    {
        /// <summary>
        /// The dot radius is this fraction of the canvas width; on a 1000 px wide canvas the radius
        /// is 60 px.
        /// </summary>
        private const float DOT_PERCENT = 0.06f;
        private const float CLICK_EVENT_THRESHHOLD = 30;

        public Squad Squad { get; set; }

        public float CardWidth { get; set; }

        public float CardHeight { get; set; }

        public bool DrawLines { get; set; }

        public bool DrawDots { get; set; }

        private readonly Dictionary<View, Tuple<float, float>> _startIndex = new Dictionary<View, Tuple<float, float>>();
        private readonly Dictionary<View, Tuple<float, float>> _offsetIndex = new Dictionary<View, Tuple<float, float>>();

        public readonly Paint _paint = new Paint();
        //lines currently being drawn for a particular slot.
        private readonly Dictionary<int, List<int>> _drawnLines = new Dictionary<int, List<int>>();

        public SquadBuilderView(Context context) : base(context) { }
        public SquadBuilderView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            if (Squad != null && Squad.Formation != null)
            {
                // Example: OffsetY 0.5 on an 800 px high canvas with CardHeight 120 gives y = 400
                // + 60 = 460.
                var cardOffset = CardHeight / 2;
                var dotRadius = canvas.Width * DOT_PERCENT;

                // This is cleared on every draw so that each frame draws every link again, once.
                _drawnLines.Clear();

                for (var i = 0; i < Squad.Formation.FieldSlots.Count; i++)
                {
                    var fieldSlot = Squad.Formation.FieldSlots[i];
                    if (DrawDots)
                    {
                        // The dots share _paint with the lines, so a dot takes whatever colour the
                        // last drawn line set.
                        canvas.DrawCircle(fieldSlot.OffsetX*canvas.Width, fieldSlot.OffsetY*canvas.Height + cardOffset,
                            dotRadius, _paint);
                    }

                    if (DrawLines)
                    {
                        foreach (var link in fieldSlot.Links)
                        {
                            // Ordering the pair makes a link seen from both ends the same key. A
                            // link between slots 7 and 3 becomes (3, 7) from either slot, so the
                            // second sighting is skipped.
                            var first = Math.Min(fieldSlot.Slot, link);
                            var second = Math.Max(fieldSlot.Slot, link);

                            if (!_drawnLines.ContainsKey(first) || !_drawnLines[first].Contains(second))
                            {
                                if(!_drawnLines.ContainsKey(first))
                                   _drawnLines.Add(first, new List<int>());

                                _drawnLines[first].Add(second);

                                // Slot numbers are used directly as indexes into Squad.Field here
                                // and into FieldSlots below.
                                var chem = Formation.GetLinkChemistry(Squad.Field[first].Player, Squad.Field[second].Player);

                                _paint.Color = AlvenixColors.GetChemistryLineColor(chem).ToAndroid();
                                // Chemistry 3 gets a 6.5 px stroke and every other value gets 5
                                // px.
                                _paint.StrokeWidth = chem == 3 ? 6.5f : 5;

                                canvas.DrawLine(Squad.Formation.FieldSlots[first].OffsetX*canvas.Width, Squad.Formation.FieldSlots[first].OffsetY*canvas.Height + cardOffset,
                                    Squad.Formation.FieldSlots[second].OffsetX*canvas.Width, Squad.Formation.FieldSlots[second].OffsetY*canvas.Height + cardOffset, _paint);
                            }
                        }
                    }
                }
            }
        }
    }
}
