/*
 * Declares two parameterless factory delegates, one typed and one returning object.
 */
namespace Newtonsoft.Json.Utilities
{
  internal delegate T Creator<T>();
  public delegate object D1();
}
