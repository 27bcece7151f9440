/*
 * Nests enum R.audios, naming two audio entries: block and merge.
 */
namespace Altalix
{
    public class R
    {
        public enum audios
        {
            block,
            merge
        }
    }
}
