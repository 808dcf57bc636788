using UnityEngine;

namespace Belrorel.ZombieDribble.Store.Behaviours
{
  /// <summary>
  /// Proxy to integrate store UI FSMs with the score system namespace.
  /// </summary>
  public class ProxyFreestyleScored : MonoBehaviour
  {
    /// <summary>
    /// When a freestyle item has scored a point.
    /// </summary>
    public void FreestyleScored()
    {
    }
  }
}
