/*
 * Holds a value whose reads and writes each lock on the shared owner object. A default instance
 * has no owner, so it must be built through the constructor.
 */
namespace Lanlafen.Web.Uploading
{
  internal struct ThreadSafeWrap<T>
  {
    private readonly object owner;
    private T value;

    public T Value {
      get {
        lock (owner) {
          return value;
        }
      }
      set {
        lock (owner) {
          this.value = value;
        }
      }
    }

    public ThreadSafeWrap(T value, object owner)
    {
      this.value = value;
      this.owner = owner;
    }
  }
}
