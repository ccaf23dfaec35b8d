/*
 * Holds one profile record: photo, video and timestamp strings, a distance in metric and imperial
 * units, and a slope in degrees and percent. Each property reads and writes its backing field
 * directly, with no conversion or validation.
 */
namespace Ralbevan
{
    public class Profile
    {
        private string s_profilePhoto;
        private string s_profileVideo;
        private string s_profileTimestamp;
        private double d_metricDistance;
        private double d_imperialDistance;
        /// <summary>
        /// Degrees and percent are stored separately; e.g. setting slopeDegrees to 45 leaves
        /// slopePercent unchanged rather than making it 100.
        /// </summary>
        private double d_slopeDegrees;
        private double d_slopePercent;

        public Profile()
        {
        }

        public string Photo
        {
            get { return s_profilePhoto; }
            set { s_profilePhoto = value; }
        }
        public string Video
        {
            get { return s_profileVideo; }
            set { s_profileVideo = value; }
        }
        public string Timestamp
        {
            get { return s_profileTimestamp; }
            set { s_profileTimestamp = value; }
        }
        public double metricDistance
        {
            get { return d_metricDistance; }
            set { d_metricDistance = value; }
        }
        public double imperialDistance
        {
            get { return d_imperialDistance; }
            set { d_imperialDistance = value; }
        }
        public double slopeDegrees
        {
            get { return d_slopeDegrees; }
            set { d_slopeDegrees = value; }
        }
        public double slopePercent
        {
            get { return d_slopePercent; }
            set { d_slopePercent = value; }
        }
    }
}
