/*
 * Empty MonoBehaviour: attaching it adds no fields or behaviour.
 */
using UnityEngine;

namespace Wish
{
    public class Jun : MonoBehaviour
    {
        
    }
}
