/*
 * One slide image with its narration file, start and end offsets in milliseconds, notes and change
 * state.
 */
namespace HyperSlide.Core
{
    public class Slide
    {
        public string Id { get; set; }
        public int Order { get; set; }
        public DataState State { get; set; }
        public string PresentationId { get; set; }
        public string Path { get; set; }
        public string Filename { get; set; }
        public string AudioFilename { get; set; }
        public double AudioOffsetInMiliSeconds { get; set; }
        public double AudioOffsetEndInMiliSeconds { get; set; }
        public string Notes { get; set; }

        public Slide Clone()
        {
            // A shallow copy is enough, since every member is a string, number or enum.
            return MemberwiseClone() as Slide;
        }

        public override int GetHashCode()
        {
            // The hash joins Id, audio file and both offsets as text.
            return (Id + AudioFilename + AudioOffsetEndInMiliSeconds.ToString() + AudioOffsetInMiliSeconds.ToString()).GetHashCode();
        }
    }
}
