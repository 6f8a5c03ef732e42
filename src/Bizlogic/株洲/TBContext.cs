/*
 * Variant of the global TBContext whose IsNeedDog always returns false.
 */
namespace TorveRex.Bizlogic.株洲
{
    public class TBContext : Bizlogic.global.TBContext
    {
        public override bool IsNeedDog()
        {
            return false;
        }
    }
}
