/*
 * Wraps the DS4_BUTTONS values of the internal DualShock 4 bindings in a closed set of typed
 * instances, each holding one int for the controller's SetButtonState(DualShock4Button, bool).
 * DualShock4SpecialButton takes its values from a separate enum, DS4_SPECIAL_BUTTONS, so its
 * values belong to the special button field, not the 16-bit button field. A special button is
 * still a DualShock4Button and can be passed wherever one is expected, so only its runtime type,
 * not its Value, tells which field it belongs to.
 */
using static Nefarius.VirtualPad.Runtime.Internal.DualShock4;

namespace Nefarius.VirtualPad.Runtime.Abstractions.Devices.DualShock4
{
    /// <summary>
    ///     A DualShock 4 button of the 16-bit button field of the input report.
    /// </summary>
    public class DualShock4Button
    {
        public static readonly DualShock4Button ThumbRight = new((int)DS4_BUTTONS.DS4ButtonThumbRight);
        public static readonly DualShock4Button ThumbLeft = new((int)DS4_BUTTONS.DS4ButtonThumbLeft);
        public static readonly DualShock4Button Options = new((int)DS4_BUTTONS.DS4ButtonOptions);
        public static readonly DualShock4Button Share = new((int)DS4_BUTTONS.DS4ButtonShare);
        public static readonly DualShock4Button TriggerRight = new((int)DS4_BUTTONS.DS4ButtonTriggerRight);
        public static readonly DualShock4Button TriggerLeft = new((int)DS4_BUTTONS.DS4ButtonTriggerLeft);
        public static readonly DualShock4Button ShoulderRight = new((int)DS4_BUTTONS.DS4ButtonShoulderRight);
        public static readonly DualShock4Button ShoulderLeft = new((int)DS4_BUTTONS.DS4ButtonShoulderLeft);
        public static readonly DualShock4Button Triangle = new((int)DS4_BUTTONS.DS4ButtonTriangle);
        public static readonly DualShock4Button Circle = new((int)DS4_BUTTONS.DS4ButtonCircle);
        public static readonly DualShock4Button Cross = new((int)DS4_BUTTONS.DS4ButtonCross);
        public static readonly DualShock4Button Square = new((int)DS4_BUTTONS.DS4ButtonSquare);

        /// <summary>
        /// Internal, so outside code cannot create masks of its own; only this assembly and the
        /// subclass can.
        /// </summary>
        internal DualShock4Button(int value)
        {
            // Kept as an int cast from the enum, while the DualSense buttons keep a uint.
            Value = value;
        }

        /// <summary>
        ///     The button's mask in its field.
        /// </summary>
        internal int Value { get; }
    }

    /// <summary>
    ///     A DualShock 4 button of the special button field (<see cref="DS4_SPECIAL_BUTTONS" />).
    /// </summary>
    public sealed class DualShock4SpecialButton : DualShock4Button
    {
        /// <summary>
        /// Its value comes from DS4_SPECIAL_BUTTONS, so it can equal the value of an ordinary
        /// button; code that reads Value has to check the type too.
        /// </summary>
        public static readonly DualShock4SpecialButton Ps = new((int)DS4_SPECIAL_BUTTONS.DS4SpecialButtonPS);
        public static readonly DualShock4SpecialButton TouchPad = new((int)DS4_SPECIAL_BUTTONS.DS4SpecialButtonTouchPad);

        /// <summary>
        /// Private, so PS and TouchPad are the only special buttons.
        /// </summary>
        private DualShock4SpecialButton(int value) : base(value)
        {
        }
    }
}
