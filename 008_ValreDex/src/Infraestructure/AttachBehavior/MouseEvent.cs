/*
 * Lets XAML bind ICommands to MouseLeftButtonDown, MouseEnter and MouseLeave on controls and
 * panels through attached properties, plus an optional CommandParameter. Setting any of the three
 * command properties runs PropertyChanged, which finds the CLR event of the same name by
 * reflection and hooks OnMouseEvent to it. When that event fires, OnMouseEvent picks the command
 * stored under the matching property and executes it with the element's parameter.
 */
using ValreDex.Model.Helpers;

using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ValreDex.Infraestructure.AttachBehavior
{
    public class MouseEvent
    {
        /// <summary>
        /// The registered name must equal the element's event name, because PropertyChanged looks
        /// the event up by the property's Name.
        /// </summary>
        public static DependencyProperty MouseLeftButtonDownProperty =
        DependencyProperty.RegisterAttached(
        "MouseLeftButtonDown",
        typeof(ICommand),
        typeof(MouseEvent),
        new UIPropertyMetadata(PropertyChanged));


        public static DependencyProperty MouseEnterProperty =
        DependencyProperty.RegisterAttached(
        "MouseEnter",
        typeof(ICommand),
        typeof(MouseEvent),
        new UIPropertyMetadata(PropertyChanged));

        public static DependencyProperty MouseLeaveProperty =
        DependencyProperty.RegisterAttached(
        "MouseLeave",
        typeof(ICommand),
        typeof(MouseEvent),
        new UIPropertyMetadata(PropertyChanged));

        /// <summary>
        /// Holds the argument passed to whichever command runs. It has no change callback, so
        /// setting it hooks no event, and it can be set before or after the commands.
        /// </summary>
        public static DependencyProperty CommandParameterProperty =
        DependencyProperty.RegisterAttached(
        "CommandParameter",
        typeof(Object),
        typeof(MouseEvent),
        new UIPropertyMetadata(null));

        /// <summary>
        /// Storing the command on the target triggers PropertyChanged, which subscribes the
        /// element's MouseLeftButtonDown event.
        /// </summary>
        public static void SetMouseLeftButtonDown(DependencyObject target, ICommand value)
        {
            target.SetValue(MouseLeftButtonDownProperty, value);
        }

        /// <summary>
        /// Each change of one of the three command properties adds another handler, and none is
        /// removed. With two handlers on one event, the current command runs once per handler.
        /// </summary>
        private static void PropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            #region Control
            // Control and Panel both derive from FrameworkElement but not from each other, so they
            // are handled in separate blocks; an element that is neither gets no handler.
            if (target is Control)
            {
                var control = target as Control;

                //Get Event Info
                var eventName = e.Property.Name;
                // This looks up the public instance event whose name equals the attached
                // property's registered name, for example MouseEnter for MouseEnterProperty.
                var info =
                control.GetType().GetEvent(eventName, BindingFlags.Public | BindingFlags.Instance);

                //If MouseEventHandler
                if (info.EventHandlerType == typeof(System.Windows.Input.MouseEventHandler))
                {
                    // MouseEnter and MouseLeave use MouseEventHandler. OnMouseEvent takes
                    // RoutedEventArgs, so by parameter contravariance the one method fits both
                    // delegate types.
                    System.Windows.Input.MouseEventHandler handler =
                    new System.Windows.Input.MouseEventHandler(OnMouseEvent);
                    info.AddEventHandler(control, handler);
                    return;
                }

                //If MouseButtonEventHandler
                else if (info.EventHandlerType == typeof(System.Windows.Input.MouseButtonEventHandler))
                {
                    // MouseLeftButtonDown uses MouseButtonEventHandler, whose arguments also
                    // derive from RoutedEventArgs.
                    System.Windows.Input.MouseButtonEventHandler handler =
                    new System.Windows.Input.MouseButtonEventHandler(OnMouseEvent);
                    info.AddEventHandler(control, handler);
                    return;
                }
            }
            #endregion

            #region Panel
            if (target is Panel)
            {
                var control = target as Panel;

                //Get Event Info
                var eventName = e.Property.Name;
                var info =
                control.GetType().GetEvent(eventName, BindingFlags.Public | BindingFlags.Instance);

                //If MouseEventHandler
                if (info.EventHandlerType == typeof(System.Windows.Input.MouseEventHandler))
                {
                    System.Windows.Input.MouseEventHandler handler =
                    new System.Windows.Input.MouseEventHandler(OnMouseEvent);
                    info.AddEventHandler(control, handler);
                    return;
                }

                //If MouseButtonEventHandler
                else if (info.EventHandlerType == typeof(System.Windows.Input.MouseButtonEventHandler))
                {
                    System.Windows.Input.MouseButtonEventHandler handler =
                    new System.Windows.Input.MouseButtonEventHandler(OnMouseEvent);
                    info.AddEventHandler(control, handler);
                    return;
                }
            }
            #endregion
        }

        /// <summary>
        /// Maps the routed event's name back to its attached property and executes that command
        /// with the element's CommandParameter, which may be null. Execute is called without first
        /// asking CanExecute.
        /// </summary>
        private static void OnMouseEvent(object sender, RoutedEventArgs e)
        {
            ICommand command = null;

            #region Control
            var control = sender as Control;
            if (control != null)
            {
                Object argument = control.GetValue(CommandParameterProperty);

                // Names are compared as text: the enum member's name for leave and enter, and the
                // registered property name for left button down. For example, a MouseEnter event
                // selects MouseEnterProperty.
                if (e.RoutedEvent.Name.Equals(eMouseEventName.MouseLeave.ToString()))
                {
                    //Get Associated Command
                    command = (ICommand)control.GetValue(MouseLeaveProperty);
                }

                if (e.RoutedEvent.Name.Equals(eMouseEventName.MouseEnter.ToString()))
                {
                    //Get Associated Command
                    command = (ICommand)control.GetValue(MouseEnterProperty);
                }

                if (e.RoutedEvent.Name.Equals(MouseLeftButtonDownProperty.Name))
                {
                    //Get Associated Command
                    command = (ICommand)control.GetValue(MouseLeftButtonDownProperty);
                }

                //Is Command Available
                if (command != null)
                {
                    //Execute Command
                    command.Execute(argument);
                }
            }
            #endregion

            #region Panel
            // A Panel sender takes this path, mirroring the Control block; a null command on the
            // element means nothing runs.
            var panel = sender as Panel;
            if (panel != null)
            {
                Object argument = panel.GetValue(CommandParameterProperty);

                if (e.RoutedEvent.Name.Equals(eMouseEventName.MouseLeave.ToString()))
                {
                    //Get Associated Command
                    command = (ICommand)panel.GetValue(MouseLeaveProperty);
                }

                if (e.RoutedEvent.Name.Equals(eMouseEventName.MouseEnter.ToString()))
                {
                    //Get Associated Command
                    command = (ICommand)panel.GetValue(MouseEnterProperty);
                }

                if (e.RoutedEvent.Name.Equals(MouseLeftButtonDownProperty.Name))
                {
                    //Get Associated Command
                    command = (ICommand)panel.GetValue(MouseLeftButtonDownProperty);
                }

                //Is Command Available
                if (command != null)
                {
                    //Execute Command
                    command.Execute(argument);
                }
            }
            #endregion
        }
    }
}
