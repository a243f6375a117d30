/*
 * NPCAI subclass that adds nothing; all of its behaviour comes from NPCAI.
 */
using UnityEngine;

namespace Wish
{
    public class Lynn : NPCAI
    {
    }
}
