/*
 * Return-key kinds for a keyboard; Default is 0 and the rest count up in declared order.
 */
namespace Toolbox.Controls {
    public enum ReturnKeyTypes {
        Default = 0,
        Go,
        Google,
        Join,
        Next,
        Route,
        Search,
        Send,
        Yahoo,
        Done,
        EmergencyCall,
        Continue
    }
}
