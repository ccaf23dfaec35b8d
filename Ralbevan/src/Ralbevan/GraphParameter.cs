/*
 * A plain data holder with no behaviour of its own: each value sits in a private field and is
 * exposed through a matching get/set property. No member reads another, so nothing is computed,
 * converted or checked. Metric and imperial figures, the two slope forms and the per-sample and
 * cumulative heights are all set and read independently. Keeping them consistent is up to whoever
 * fills the object.
 */
using System.Windows.Forms;

namespace Ralbevan
{
    public class GraphParameter
    {
        /// <summary>
        /// The metric and imperial distance fields are separate stores, and neither is derived from
        /// the other, so setting one leaves the other unchanged.
        /// </summary>
        private double mMetricDistance;
        private double mImperialDistance;
        /// <summary>
        /// Percent and degree slopes are also stored separately; nothing here converts between them
        /// or checks that they agree.
        /// </summary>
        private double mSlopePercent;
        private double mSlopeDegrees;
        private double mMetricSampleHeight;
        private double mImperialSampleHeight;
        /// <summary>
        /// The cumulative heights are stored as given; no running total is kept here, so the caller
        /// must sum the sample heights itself.
        /// </summary>
        private double mMetricCumulativeHeight;
        private double mImperialCumulativeHeight;
        /// <summary>
        /// These flag and counter fields start at false and 0 because the constructor assigns
        /// nothing.
        /// </summary>
        private bool mbObservation;
        private int miGrade;
        private bool mbInclude;
        private int miVideo;
        private double mdVideoTime;
        private int miPhoto;

        /// <summary>
        /// Every field keeps its default value (0, 0.0 or false) until a property is set.
        /// </summary>
        public GraphParameter()
        {
        }

        public double metricDistance
        {
            get
            {
                return mMetricDistance;
            }
            set
            {
                // Setters accept any value, including negatives, NaN or infinity, with no range
                // check.
                mMetricDistance = value;
            }
        }

        public double imperialDistance
        {
            get
            {
                return mImperialDistance;
            }
            set
            {
                mImperialDistance = value;
            }
        }

        public double slopePercent
        {
            get
            {
                return mSlopePercent;
            }
            set
            {
                mSlopePercent = value;
            }
        }

        public double slopeDegrees
        {
            get
            {
                return mSlopeDegrees;
            }
            set
            {
                mSlopeDegrees = value;
            }
        }

        public double metricSampleHeight
        {
            get
            {
                return mMetricSampleHeight;
            }
            set
            {
                mMetricSampleHeight = value;
            }
        }

        public double imperialSampleHeight
        {
            get
            {
                return mImperialSampleHeight;
            }
            set
            {
                mImperialSampleHeight = value;
            }
        }

        public double metricCumulativeHeight
        {
            get
            {
                return mMetricCumulativeHeight;
            }
            set
            {
                mMetricCumulativeHeight = value;
            }
        }

        public double imperialCumulativeHeight
        {
            get
            {
                return mImperialCumulativeHeight;
            }
            set
            {
                mImperialCumulativeHeight = value;
            }
        }

        public bool bObservation
        {
            get
            {
                return mbObservation;
            }
            set
            {
                mbObservation = value;
            }
        }

        public int iGrade
        {
            get
            {
                return miGrade;
            }
            set
            {
                miGrade = value;
            }
        }

        public bool bInclude
        {
            get
            {
                return mbInclude;
            }
            set
            {
                mbInclude = value;
            }
        }

        public int iVideo
        {
            get
            {
                return miVideo;
            }
            set
            {
                miVideo = value;
            }
        }

        public double dVideoTime
        {
            get
            {
                return mdVideoTime;
            }
            set
            {
                mdVideoTime = value;
            }
        }

        public int iPhoto
        {
            get
            {
                return miPhoto;
            }
            set
            {
                miPhoto = value;
            }
        }
    }
}
