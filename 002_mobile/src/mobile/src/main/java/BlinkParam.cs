/*
 * Blink flags plus two double values, filled by IGazingHandle.GetBlinkParam.
 */
namespace GALBENIX {
    public struct BlinkParam {
        public double alpha;
        public double beta;
        public bool isBlink;
        public bool isOpen;
    }
}
