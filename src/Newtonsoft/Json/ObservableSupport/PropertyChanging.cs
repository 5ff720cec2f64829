/*
 * Declares an event raised before a property changes, with its handler delegate. Inside this
 * namespace, the event binds to the delegate declared here.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Schema;
using Newtonsoft.Json.Serialization;
using System.ComponentModel;

namespace Newtonsoft.Json.ObservableSupport
{
  public interface INotifyPropertyChanging
  {
    event PropertyChangingEventHandler PropertyChanging;
  }

  public delegate void PropertyChangingEventHandler( object sender, PropertyChangingEventArgs e );
}
