/*
 * Pairs a prop type with a long amount, for PlayerManager.AddProp.
 */
namespace Altalix
{
    public class PropInfo
    {
        public PropType type;
        public long number;
    }
}
