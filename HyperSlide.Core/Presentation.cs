/*
 * A presentation with its slides and cover slide.
 */
using System.Collections.Generic;

namespace HyperSlide.Core
{
    public class Presentation
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public List<Slide> Slides { get; set; }
        public Slide CoverSlide { get; set; }

        public Presentation Clone()
        {
            // MemberwiseClone copies Id and Title; the list and cover are then replaced by fresh
            // Slide copies, so the cover is not an element of the new list.
            var pres = MemberwiseClone() as Presentation;
            pres.CoverSlide = CoverSlide.Clone();
            pres.Slides = new List<Slide>();
            Slides.ForEach(s =>
                {
                    pres.Slides.Add(s.Clone());
                }
            );
            return pres;
        }
    }
}
