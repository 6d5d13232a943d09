/*
 * An internal contract for objects that return a float from Calculate; it is visible only inside
 * its assembly.
 */
namespace SpeedRunning.Formula {
    internal interface IExpCalculator {
        float Calculate();
    }
}
