/*
 * Declares a collection-change event contract, the kinds of change it can report, and two handler
 * signatures. Inside this namespace, the event's handler name binds to the delegate declared here.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Schema;
using Newtonsoft.Json.Serialization;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Newtonsoft.Json.ObservableSupport
{
  public interface INotifyCollectionChanged
  {
    event NotifyCollectionChangedEventHandler CollectionChanged;
  }

  public enum NotifyCollectionChangedAction
  {
    Add,
    Remove,
    Replace,
    Move,
    Reset
  }

  public delegate void AddingNewEventHandler( object sender, AddingNewEventArgs e );
  public delegate void NotifyCollectionChangedEventHandler( object sender, NotifyCollectionChangedEventArgs e );
}
