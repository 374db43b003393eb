/*
 * Declares NetAPIHelper, an empty class with no members.
 */
using UnityEngine;
using FENVALIX.ExhibitionHall;
using FENVALIX.Common;

namespace _Test.SyraTro
{
    public class NetAPIHelper
    {
    }
}
