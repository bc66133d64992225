using System;
using System.Collections.Generic;
using UnityEngine;

namespace EventFramework
{
  public enum EventID
  {
    None = 0,
    OnPower
  }

  /// <summary>
  /// Delivers posted events to the listeners of their ID. It lives on an object of the active
  /// scene, so a scene's listeners go with it when the scene unloads.
  /// </summary>
  public class EventDispatcher : MonoBehaviour
  {
    private static EventDispatcher instance;

    private Dictionary<EventID, Action<object>> listeners = new Dictionary<EventID, Action<object>>();

    public static EventDispatcher Instance
    {
      get
      {
        if (instance == null)
        {
          instance = new GameObject("EventDispatcher").AddComponent<EventDispatcher>();
        }
        return instance;
      }
    }

    public void RegisterListener(EventID eventID, Action<object> callback)
    {
      if (listeners.ContainsKey(eventID))
      {
        listeners[eventID] += callback;
      }
      else
      {
        listeners.Add(eventID, callback);
      }
    }

    public void PostEvent(EventID eventID, object param)
    {
      if (listeners.TryGetValue(eventID, out var callback) && callback != null)
      {
        callback(param);
      }
    }
  }
}
