/*
 * Wraps the DS_BUTTONS values of the internal DualSense bindings in a closed set of typed
 * instances, each holding one uint from the 32-bit button field for the controller's
 * SetButtonState(DualSenseButton, bool). DualSenseSpecialButton adds PS and touchpad, built from
 * the same DS_BUTTONS enum, so their values sit in the same field as the face and shoulder
 * buttons. Because the subclass derives from DualSenseButton, its instances go anywhere a
 * DualSenseButton is accepted.
 */
using static Nefarius.VirtualPad.Runtime.Internal.DualSense;

namespace Nefarius.VirtualPad.Runtime.Abstractions.Devices.DualSense
{
    /// <summary>
    ///     A DualSense button of the 32-bit button field of the input report.
    /// </summary>
    public class DualSenseButton
    {
        public static readonly DualSenseButton ThumbRight = new((uint)DS_BUTTONS.DSButtonThumbRight);
        public static readonly DualSenseButton ThumbLeft = new((uint)DS_BUTTONS.DSButtonThumbLeft);
        public static readonly DualSenseButton Options = new((uint)DS_BUTTONS.DSButtonOptions);
        public static readonly DualSenseButton Share = new((uint)DS_BUTTONS.DSButtonShare);
        public static readonly DualSenseButton TriggerRight = new((uint)DS_BUTTONS.DSButtonTriggerRight);
        public static readonly DualSenseButton TriggerLeft = new((uint)DS_BUTTONS.DSButtonTriggerLeft);
        public static readonly DualSenseButton ShoulderRight = new((uint)DS_BUTTONS.DSButtonShoulderRight);
        public static readonly DualSenseButton ShoulderLeft = new((uint)DS_BUTTONS.DSButtonShoulderLeft);
        public static readonly DualSenseButton Triangle = new((uint)DS_BUTTONS.DSButtonTriangle);
        public static readonly DualSenseButton Circle = new((uint)DS_BUTTONS.DSButtonCircle);
        public static readonly DualSenseButton Cross = new((uint)DS_BUTTONS.DSButtonCross);
        public static readonly DualSenseButton Square = new((uint)DS_BUTTONS.DSButtonSquare);

        /// <summary>
        /// Internal, so code outside this assembly can use only the static instances and cannot
        /// make up new masks.
        /// </summary>
        internal DualSenseButton(uint value)
        {
            Value = value;
        }

        /// <summary>
        ///     The button's mask in the button field.
        /// </summary>
        internal uint Value { get; }
    }

    /// <summary>
    ///     The PS and touchpad buttons; they share the button field with the others.
    /// </summary>
    public sealed class DualSenseSpecialButton : DualSenseButton
    {
        /// <summary>
        /// Unlike the DualShock 4 special buttons, these come from DS_BUTTONS itself, so a caller
        /// can treat them like any other button value.
        /// </summary>
        public static readonly DualSenseSpecialButton Ps = new((uint)DS_BUTTONS.DSButtonPS);
        public static readonly DualSenseSpecialButton TouchPad = new((uint)DS_BUTTONS.DSButtonTouchPad);

        /// <summary>
        /// Private, so Ps and TouchPad are the only special buttons there are.
        /// </summary>
        private DualSenseSpecialButton(uint value) : base(value)
        {
        }
    }
}
