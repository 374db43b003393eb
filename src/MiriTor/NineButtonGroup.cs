/*
 * Keeps every NineButton registered on this parent; Select hides the selected state of all of them
 * and leaves re-selecting the clicked one to its caller.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MiriTor
{
    public class NineButtonGroup : MonoBehaviour
    {
        List<NineButton> buttons = new List<NineButton>();


        internal void Register(NineButton nineButton)
        {
            buttons.Add(nineButton);
        }


        internal void Select(NineButton nineButton)
        {
            foreach (var VARIABLE in buttons)
            {
                VARIABLE.UnSelect();
            }
        }
    }
}
