/*
 * Shows a live log of a communication object's traffic in three list boxes: client connect and
 * disconnect events, data sent and data received. When the control is loaded, it subscribes to the
 * events of the ICommunication found in its DataContext, and when it is unloaded it removes those
 * subscriptions. Every handler formats one text line and hands it to InsertEntry. InsertEntry adds
 * the line with a timestamp on the UI thread. If the DataContext is not an ICommunication, nothing
 * is subscribed and the lists stay empty.
 */
using evdaro.Communication;
using evdaro.Wpf.Localization;
using evdaro.Wpf.Themes;
using Syncfusion.SfSkinManager;
using System;
using System.Windows;
using System.Windows.Controls;

namespace evdaro.Wpf.UserControls.Communication
{
  public partial class CommunicationAndEventsControl : UserControl
  {
    public CommunicationAndEventsControl()
    {
      InitializeComponent();
    }

    private void OnLoaded(object sender, RoutedEventArgs args)
    {
      ICommunication communication = base.DataContext as ICommunication;
      if (communication is null)
        return;

      // Events can arrive on any thread, so every handler goes through InsertEntry to reach the UI
      // thread.
      communication.ClientConnectionStateChanged += OnClientCommunicationStateChanged;

      communication.BytesReceived += OnBytesReceived;
      communication.LineReceived += OnLineReceived;
      communication.ObjectReceived += OnObjectReceived;

      communication.BytesSent += OnBytesSent;
      communication.LineSent += OnLineSent;
      communication.ObjectSent += OnObjectSent;
    }

    /// <summary>
    /// Sent and received entries show the payload's type name and its ToString text, so how
    /// readable they are depends on the payload's ToString.
    /// </summary>
    private void OnObjectSent(object? sender, ObjectSentEventArgs e) => InsertEntry(SentListBox,
      $"'{e.Object.GetType().Name}' ({e.Object})");
    private void OnLineSent(object? sender, LineSentEventArgs e) => InsertEntry(SentListBox,
      $"'{e.Line}' ({e.Line.Length})");
    private void OnBytesSent(object? sender, BytesSentEventArgs e) => InsertEntry(SentListBox,
      $"'{e.Bytes.Length}' bytes");

    private void OnObjectReceived(object? sender, ObjectReceivedEventArgs e) => InsertEntry(ReceivedListBox,
      $"'{e.Object.GetType().Name}' ({e.Object})");
    /// <summary>
    /// Bytes may be null here; the entry then shows -1. For example, a line "OK" that arrived as 4
    /// bytes is logged as "4 bytes =&gt; 'OK' (2)".
    /// </summary>
    private void OnLineReceived(object? sender, LineReceivedEventArgs e) => InsertEntry(ReceivedListBox,
      $"{e.Bytes?.Length ?? -1} bytes => '{e.Line}' ({e.Line.Length})");
    private void OnBytesReceived(object? sender, BytesReceivedEventArgs e) => InsertEntry(ReceivedListBox,
      $"{e.Bytes.Length} bytes");

    private void OnClientCommunicationStateChanged(object? sender, ClientConnectionStateChangedEventArgs e) => InsertEntry(ClientsListBox,
      $"{e.RemoteEndpoint} {(e.ConnectionState == ConnectionState.Connected ? Strings.Connected : Strings.Disconnected)}");

    /// <summary>
    /// The new entry goes in at index 0, so the newest entry is always at the top.
    /// Dispatcher.Invoke is synchronous, so the thread that raised the event waits until the UI has
    /// added the line. The time uses one tenths digit, for example "14:03:07.4".
    /// </summary>
    private void InsertEntry(ListBox box, string text) => base.Dispatcher.Invoke(() => box.Items.Insert(0, $"{text} @ {DateTime.Now:HH:mm:ss.f}"));

    /// <summary>
    /// The handlers are removed from whatever object is the DataContext at unload time, using the
    /// same null check as OnLoaded.
    /// </summary>
    private void OnUnloaded(object sender, RoutedEventArgs args)
    {
      ICommunication communication = base.DataContext as ICommunication;
      if (communication is null)
        return;

      communication.ClientConnectionStateChanged -= OnClientCommunicationStateChanged;

      communication.BytesReceived -= OnBytesReceived;
      communication.LineReceived -= OnLineReceived;
      communication.ObjectReceived -= OnObjectReceived;

      communication.BytesSent -= OnBytesSent;
      communication.LineSent -= OnLineSent;
      communication.ObjectSent -= OnObjectSent;
    }
  }
}
