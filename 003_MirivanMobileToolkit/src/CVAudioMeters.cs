/*
 * A plain holder for three audio level readings; its text form shows only the average and the
 * peak.
 */
namespace Mirivan.Mobile.Toolkit
{
    public class CVAudioMeters
    {
        public float Average;
        public float Peak;
        public float NormalizedLevel;

        public override string ToString()
        {
            return string.Format("[CVAudioMeters: Average={0}, Peak={1}]", Average, Peak);
        }
    }
}
