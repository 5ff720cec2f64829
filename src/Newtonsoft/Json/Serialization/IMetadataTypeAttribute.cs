#if !(UNITY_METRO || PORTABLE40 || PORTABLE)
using System;

namespace Newtonsoft.Json.Serialization
{
  interface IMetadataTypeAttribute
  {
    Type MetadataClassType { get; }
  }
}
#endif
