/*
 * Declares an empty internal class with no members or behavior.
 */
using System.Windows;

namespace RalvaRia.PelleMex.DSPLEvent
{
    class DSMouseMove
    {
    }
}
