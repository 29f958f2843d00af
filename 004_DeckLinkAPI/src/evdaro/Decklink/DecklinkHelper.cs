/*
 * Enumerates attached DeckLink devices and returns one model per device, holding its display name,
 * model name and zero-based position. DecklinkOutput.Start selects a card by that same position in
 * the iterator's order, so a CardIndex from here is the value to pass to its constructor.
 */
using DeckLinkAPI;
using System.Collections.Generic;

namespace evdaro.Decklink
{
    public static class DecklinkHelper
    {
        public static List<DecklinkDeviceModel> GetDevicesDecklinkOutput()
        {
            List<DecklinkDeviceModel> result = new List<DecklinkDeviceModel>();
            // Create an iterator for all attached devices
            CDeckLinkIterator deckLinkIterator = new CDeckLinkIterator();
            int i = 0;
            while (true)
            {
                // Get next IDeckLink object 
                IDeckLink deckLink = null;
                // The iterator reports the end by leaving deckLink null. With no devices attached,
                // the result is an empty list.
                deckLinkIterator.Next(out deckLink);
                if (deckLink == null)
                    break;
                DecklinkDeviceModel model = new DecklinkDeviceModel();
                model.CardIndex = i;
                i++;
                string deviceName = "Unknown device";
                deckLink.GetDisplayName(out deviceName);
                model.DeviceName = deviceName;
                string deviceModel = "Unknown model";
                deckLink.GetModelName(out deviceModel);
                model.DeviceModel = deviceModel;
                result.Add(model);
            }
            return result;
        }
    }

    /// <summary>
    /// Plain holder of one device's names and index; nothing validates the values.
    /// </summary>
    public class DecklinkDeviceModel
    {
        private string _deviceName;
        public string DeviceName { get { return _deviceName; } set { _deviceName = value; } }
        private string _deviceModel;
        public string DeviceModel { get { return _deviceModel; } set { _deviceModel = value; } }
        private int _cardIndex;
        public int CardIndex { get { return _cardIndex; } set { _cardIndex = value; } }
    }
}
