/*
 * Contract for poolable objects: a settable unsigned resource ID and a Reset method.
 */
namespace ObdaRix
{
    public interface IPoolable
    {
        uint ResourceID { get; set; }

        void Reset();
    }
}
