/*
 * Holds a segment's name, segmentation name and index. The values are set once in the constructor
 * and read through getters and ToString.
 */
namespace Infinario
{
    class InfinarioSegment
    {
        private string _name;
        private string _analysis_name;
        private int _index;

        public InfinarioSegment(string name, string analysisName, int index)
        {
            _name = name;
            _analysis_name = analysisName;
            _index = index;
        }

        public string GetName()
        {
            return _name;
        }

        public string GetSegmentationName()
        {
            return _analysis_name;
        }

        /// <summary>
        /// The return type is nullable, but it is backed by a plain int, so a value is always
        /// returned.
        /// </summary>
        public int? GetSegmentIndex()
        {
            return _index;
        }

        public override string ToString()
        {
            // For name A, analysis name B and index 2, this yields "Segment: A, Segment Index: 2,
            // Segmentation name: B".
            return "Segment: " + _name +
                   ", Segment Index: " + _index + ", Segmentation name: " + _analysis_name;
        }
    }
}
