/*
 * Theme entry holding a name, a thumbnail reference and a path.
 */
namespace Model.UI
{
    public class ThemeData
    {
        public string Name { get; set; }
        public string Thumbnail { get; set; }

        public string Path { get; set; }
    }
}
