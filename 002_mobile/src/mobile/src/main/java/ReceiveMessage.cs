/*
 * A plain pair of key and value strings.
 */
namespace GALBENIX {
    public struct ReceiveMessage {
        public string key;
        public string value;
    }
}
