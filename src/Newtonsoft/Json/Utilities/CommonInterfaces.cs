/*
 * Declares list and dictionary wrappers that expose the object they wrap. Also declares a delegate
 * that calls a method on a target with a loose argument array.
 */
using System.Collections;
using System.Collections.Generic;

namespace Newtonsoft.Json.Utilities
{
  internal interface IWrappedCollection : IList
  {
    object UnderlyingCollection { get; }
  }

  internal interface IWrappedDictionary : IDictionary
  {
    object UnderlyingDictionary { get; }
  }

  internal interface IWrappedList : IList
  {
    object UnderlyingList { get; }
  }

  internal delegate TResult MethodCall<T, TResult>(T target, params object[] args);
}
