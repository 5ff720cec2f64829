/*
 * Declares a delegate that builds and returns an object from any number of arguments.
 */
namespace Newtonsoft.Json.Serialization
{
  public delegate object ObjectConstructor<T>( params object[] args );
}
