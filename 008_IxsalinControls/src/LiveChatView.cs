/*
 * Mirrors an ILiveChat's message list into an ItemsControl and sends the contents of a text box
 * when Return is pressed. A private ObservableCollection is created when the template is applied.
 * AssertMessages keeps it in step with liveChat.Messages each time the chat raises
 * MessagesUpdated, and scrolls to the bottom after every change. The template must supply parts
 * named itemsControl, scrollViewer and msgTextBox.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixsalin.Core;

namespace Ixsalin.Controls
{
  /// <summary>
  /// Interaction logic for LiveChatView
  /// </summary>
  public class LiveChatView:Control
  {
    #region Variables

    public static readonly DependencyProperty LiveChatProperty = DependencyProperty.RegisterAttached("LiveChat",
                                                                                                      typeof(ILiveChat),
                                                                                                      typeof(LiveChatView),
                                                                                                      new FrameworkPropertyMetadata(null,OnLiveChatChanged)
      );

    /// <summary>
    /// Tracked separately from the LiveChat property so the MessagesUpdated handler can be removed
    /// from the old chat when the property changes.
    /// </summary>
    ILiveChat liveChat;
    ObservableCollection<IChatMessage> messages;
    ItemsControl itemControl;
    ScrollViewer scrollViewer;
    TextBox textBox;
    #endregion

    #region Constructors

    static LiveChatView()
      {
      DefaultStyleKeyProperty.OverrideMetadata(typeof(LiveChatView),
                                               new FrameworkPropertyMetadata(typeof(LiveChatView)));
      }

    public LiveChatView()
      {
      }
    #endregion

    #region Properties
    public ILiveChat LiveChat
      {
      get { return (ILiveChat)GetValue(LiveChatProperty); }
      set { SetValue(LiveChatProperty, value); }
      }
    #endregion

    #region Methods

    static void OnLiveChatChanged(DependencyObject obj,
                                     DependencyPropertyChangedEventArgs args)
      {
      var liveChatView = obj as LiveChatView;
      if (liveChatView != null)
        {
        liveChatView.AssertLiveChat();
        }
      }

    public override void OnApplyTemplate()
      {
      base.OnApplyTemplate();
      // A new, empty collection each time the template is applied, which is why AssertMessages
      // then refills it completely from the chat.
      messages=new ObservableCollection<IChatMessage>();
      itemControl = Template.FindName("itemsControl", this) as ItemsControl;
      itemControl.ItemsSource = messages;
      scrollViewer = Template.FindName("scrollViewer", this) as ScrollViewer;
      textBox= Template.FindName("msgTextBox",this) as TextBox;
      textBox.KeyDown+=OnTextBoxKeyDown;
      AssertMessages();
      }

    /// <summary>
    /// Only moves the MessagesUpdated subscription; the displayed list changes on the next
    /// MessagesUpdated or the next template application.
    /// </summary>
    void AssertLiveChat()
      {
      if(liveChat!=null)
        liveChat.MessagesUpdated-=OnMessagesUpdated;
      liveChat = LiveChat;
      if(liveChat!=null)
        liveChat.MessagesUpdated+=OnMessagesUpdated;

      }

    void OnMessagesUpdated(object sender,
                           EventArgs e)
      {
      AssertMessages();
      }

    /// <summary>
    /// Syncs incrementally. When the first message IDs match, only messages past the current
    /// visible count are appended: 3 shown and 5 in the chat adds indices 3 and 4. A different
    /// first ID forces a clear and full reload, and an empty chat clears the view.
    /// </summary>
    void AssertMessages()
      {
      if (messages == null)
        return;
      if(liveChat==null)
        return;
      int currentlyVisibleCount=messages.Count;
      int liveChatCount=liveChat.Messages.Count;
      if (liveChatCount == 0)
        {
        messages.Clear();
        return;
        }
      if (currentlyVisibleCount == 0)
        {
        // just add them all in
        for (int i = 0; i < liveChatCount; i++)
          messages.Add(liveChat.Messages[i]);
        scrollViewer.ScrollToBottom();
        return;
        }

      if (messages[0].ID != liveChat.Messages[0].ID)
        {
        // this will have to be a full refresh.. cannot mess with it
        messages.Clear();
        for (int i = 0; i < liveChatCount; i++)
          messages.Add(liveChat.Messages[i]);
        scrollViewer.ScrollToBottom();
        return;
        }

      for (int i = currentlyVisibleCount; i < liveChatCount; i++)
        messages.Add(liveChat.Messages[i]);
      scrollViewer.ScrollToBottom();
      }

    /// <summary>
    /// Return sends the whole text box contents and then empties the box; every other key passes
    /// through untouched.
    /// </summary>
    void OnTextBoxKeyDown(object sender,
                          KeyEventArgs e)
      {
      if(!e.Key.Equals(Key.Return))
        return;
      if(liveChat==null)
        return;
      liveChat.SendMessage(textBox.Text);
      textBox.Text = string.Empty;
      }

    #endregion

  }
}
