/*
 * Cycles through a list of sequence layouts on a background thread, showing each one through the
 * render manager and moving on when its time or finish count is reached. RunSequence sets the list
 * and clears the current layout, so the loop starts again from the first entry. StopSequence
 * empties the list, and the loop then idles until a new sequence arrives. The caller's thread and
 * the loop thread share state only through the two properties.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using evdaro.Extensions;
using evdaro.Logging;
using Screens.Packets;
using ScreensInternals.Localization;

namespace ScreensServer.Presentation
{
    public class SequenceDispatcher
    {
        private readonly RenderManager renderManager;
        private SequenceLayout? currentSequenceLayout;
        private string? currentSequenceName;
        private List<SequenceLayout> currentLayouts=[];
        public SequenceDispatcher(RenderManager renderManager)
        {
            this.renderManager=renderManager;
            // The polling loop starts as soon as the dispatcher exists, and as a background thread
            // it does not keep the process alive.
            new Thread(RunLoop){IsBackground=true}.Start();
        }
        public List<SequenceLayout> CurrentLayouts
        {
            get
            {
                return currentLayouts;
            }
            set
            {
                currentLayouts=value;
            }
        }
        public SequenceLayout? CurrentSequenceLayout
        {
            get
            {
                return currentSequenceLayout;
            }
            set
            {
                currentSequenceLayout=value;
            }
        }
        public void RunSequence(string sequenceName,List<SequenceLayout> layouts)
        {
            currentSequenceName=sequenceName;
            CurrentLayouts=layouts;
            // A null layout makes the next loop pass show layouts[0].
            CurrentSequenceLayout=null;
            renderManager.Log.Log(LogTypes.Information,Strings.SequenceStarted.Format(sequenceName));
        }
        private async void RunLoop()
        {
            while(true)
            {
                // One pass reads the list and the layout once, as StopSequence and RunSequence
                // may replace them from another thread meanwhile.
                var layouts=CurrentLayouts;
                var sequenceLayout=CurrentSequenceLayout;
                if(layouts.Count>0)
                {
                    if(sequenceLayout==null)
                    {
                        await ShowSequenceLayoutAsync(layouts[0]);
                    }
                    else
                    {
                        // Either condition advances the sequence, and a null limit is skipped. For
                        // example, SecondsElapsed 10 advances once the render manager's current
                        // layout has been shown for more than 10 seconds, and CountFinished 3
                        // advances when its FinishedCount reaches 3. With both limits null the
                        // layout stays.
                        if(sequenceLayout.SecondsElapsed!=null&&DateTime.Now.Subtract(renderManager.CurrentLayout.LastShown).TotalSeconds>sequenceLayout.SecondsElapsed||sequenceLayout.CountFinished!=null&&renderManager.CurrentLayout.FinishedCount>=sequenceLayout.CountFinished)
                        {
                            await ShowSequenceLayoutAsync(layouts.NextOrFirst(sequenceLayout));
                        }
                    }
                }
                // Polls about ten times a second.
                Thread.Sleep(100);
            }
        }
        private async Task ShowSequenceLayoutAsync(SequenceLayout layout)
        {
            // Set before the UI work so the next pass does not show layouts[0] again while the
            // layout loads.
            CurrentSequenceLayout=layout;
            renderManager.uiThread.Invoke(new Action(async()=>
            {
                RenderLayoutControl content=await renderManager.LoadLayoutAsync(layout.Filename,layout.LayoutName);
                foreach(var property in layout.Properties)
                    content.SetProperty(property);
                await content.ShowLayoutAsync();
                // The new layout is shown first, and then every other loaded layout is unloaded.
                await renderManager.UnloadAllLayoutsAsync(content);
            }),null);
        }
        /// <summary>
        /// Stops the running sequence, so it does not replace a layout loaded from outside it.
        /// </summary>
        internal void WaitForIdle()
        {
            StopSequence();
        }
        internal void StopSequence()
        {
            // With no layout active, nothing is cleared or logged.
            if(CurrentSequenceLayout!=null)
            {
                CurrentLayouts=[];
                CurrentSequenceLayout=null;
                renderManager.Log.Log(LogTypes.Information,Strings.SequenceStoped.Format(currentSequenceName));
            }
        }
    }
}
