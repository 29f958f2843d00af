using System;
using System.Globalization;
using System.Windows;
using evdaro.Extensions;
using evdaro.Logging;
using Screens.Controls;
using Screens.Packets;
using ScreensInternals.Localization;

namespace ScreensServer.Presentation
{
    public partial class RenderLayoutControl
    {
        /// <summary>
        ///     Counted up by the render window each time an element finishes while this is the current layout;
        ///     the sequence dispatcher reads it.
        /// </summary>
        internal int FinishedCount;

        static RenderLayoutControl()
        {
            // Elements raise Finished without the name of their layout; it is filled in as the event
            // passes the layout on its way to the render window, which sends it to the clients.
            EventManager.RegisterClassHandler(typeof(RenderLayoutControl), BaseWindow.FinishedEvent,
                new FinishedRoutedEventHandler((sender, e) => e.LayoutName ??= ((RenderLayoutControl)sender).Name));
        }

        /// <summary>
        ///     Sets the packet's property on the element, converting the value to the property's type.
        /// </summary>
        private void SetElementProperty(SetPropertyPacket packet, FrameworkElement element)
        {
            if (string.IsNullOrEmpty(packet.PropertyName))
            {
                this.renderManager.Log.Log(LogTypes.Warning,
                    StringExtensions.Format(Strings.UnableToSetPropertyPropertyNameNull, packet.LayoutName,
                        packet.ElementName, packet.Value));
                return;
            }

            var property = element.GetType().GetProperty(packet.PropertyName);
            if (property == null || !property.CanWrite)
            {
                this.renderManager.Log.Log(LogTypes.Warning,
                    StringExtensions.Format(Strings.UnableToSetPropertyPropertyDoesNotExist, packet.LayoutName,
                        packet.ElementName, packet.PropertyName, packet.Value, element.GetType().Name));
                return;
            }

            try
            {
                var value = packet.Value == null || property.PropertyType.IsInstanceOfType(packet.Value)
                    ? packet.Value
                    : converter.Convert(packet.Value, property.PropertyType, null, CultureInfo.InvariantCulture);
                property.SetValue(element, value);
            }
            catch (Exception)
            {
                this.renderManager.Log.Log(LogTypes.Warning,
                    StringExtensions.Format(Strings.UnableToSetPropertyTypesIncompatible, packet.LayoutName,
                        packet.ElementName, packet.PropertyName, packet.Value));
            }
        }
    }
}
