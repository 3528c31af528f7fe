/*
 * Binds an ICommand to a TextBox's TextChanged event through an attached property. Setting the
 * property subscribes OnTextChanged to the event that reflection finds under the property's name,
 * and each text change executes the stored command with the box's current text.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ValreDex.Infraestructure.AttachBehavior
{
    public class TextChangedEvent
    {
        public static DependencyProperty TextChangedProperty =
        DependencyProperty.RegisterAttached(
        "TextChanged",
        typeof(ICommand),
        typeof(TextChangedEvent),
        new UIPropertyMetadata(PropertyChanged));

        private static void PropertyChanged(DependencyObject target,
        DependencyPropertyChangedEventArgs args)
        {
            // Only an event of type TextChangedEventHandler is hooked. As with the mouse
            // attachments, each change of the property adds one more handler and none is removed.
            Control c = target as Control;

            // Get Event Info
            EventInfo info = c.GetType().GetEvent(args.Property.Name, BindingFlags.Public | BindingFlags.Instance);

            if (info.EventHandlerType ==
            typeof(TextChangedEventHandler))
            {
                TextChangedEventHandler handler =
                new TextChangedEventHandler(OnTextChanged);
                info.AddEventHandler(c, handler);
            }
        }

        /// <summary>
        /// Text is read at the moment the event fires, so the command receives the new value rather
        /// than the previous one.
        /// </summary>
        private static void OnTextChanged(object sender,
        RoutedEventArgs e)
        {
            //Get Control
            Control c = sender as Control;

            //Get Associated Command
            ICommand command = null;

            //Get Argument
            Object argument = ((TextBox)c).Text;

            //Get Associated Command
            command = (ICommand)c.GetValue(TextChangedProperty);

            //Is Command Available
            if (command != null)
            {
                //Execute Command
                command.Execute(argument);
            }
        }
    }
}
