/*
 * Abstract base for IData types: a name key plus a Reset that each subclass defines.
 */
namespace TaltaNex
{
    public abstract class BaseData : IData
    {
        public string name { get; set; }
        public abstract void Reset();
    }
}
