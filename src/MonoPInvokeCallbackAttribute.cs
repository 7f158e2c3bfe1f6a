using System;

/// <summary>
/// Attribute that must be used on static functions sent as callbacks to native 
/// code via p-invoke. 
/// See: https://developers.facebook.com/docs/unity/gettingstarted/#il2cpp for more details
/// </summary>
public sealed class MonoPInvokeCallbackAttribute : System.Attribute
{
  /// <summary>
  /// The type argument is accepted but not stored. The attribute only marks static methods passed
  /// to native code as callbacks.
  /// </summary>
  public MonoPInvokeCallbackAttribute(Type type) { }
}
