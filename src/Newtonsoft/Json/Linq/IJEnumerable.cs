/*
 * Declares a sequence of tokens whose key indexer returns another such sequence, so key lookups
 * can be chained.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Newtonsoft.Json.Linq
{
  public interface IJEnumerable<T> : IEnumerable<T> where T : JToken
  {
    IJEnumerable<JToken> this[object key] { get; }
  }
}
