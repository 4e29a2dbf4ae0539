/*
 * Decides who may harm whom: two Alignment objects on one side cannot, anything else can.
 * IDamageable pairs this with taking damage.
 */
namespace Core.Health
{
    public interface IAlignmentProvider
    {
        bool CanHarm(IAlignmentProvider other);
    }

    public class Alignment : IAlignmentProvider
    {
        public readonly string Side;

        public Alignment(string side)
        {
            Side = side;
        }

        public bool CanHarm(IAlignmentProvider other)
        {
            // E.g. "a" against "b" gives true, "a" against "a" gives false, and a null or
            // non-Alignment other gives true.
            return !(other is Alignment alignment) || alignment.Side != Side;
        }
    }

    public interface IDamageable
    {
        IAlignmentProvider GetAlignment();
        void Damage(float amount);
    }
}
