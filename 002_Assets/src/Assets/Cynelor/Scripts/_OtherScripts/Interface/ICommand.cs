/*
 * Declares a command contract with one method, Do, where an implementer puts its action.
 */
using UnityEngine;

namespace Cynelor
{
    public interface ICommand
    {
        void Do();
    }
}
