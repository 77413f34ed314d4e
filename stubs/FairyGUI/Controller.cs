// Stand-in for FairyGUI (a UI renderer): controllers keep their page, transitions finish at once.
using System.Collections.Generic;

namespace FairyGUI
{
    public delegate void PlayCompleteCallback();

    // Pages are not known without package files: a page is added when it is first selected.
    public class Controller
    {
        readonly List<string> _pages = new List<string>();
        int _selectedIndex = -1;
        public string name;

        public int pageCount { get { return _pages.Count; } }
        public int previsousIndex { get; private set; } = -1;
        public string GetPageName(int index) { return _pages[index]; }

        public int selectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                while (_pages.Count <= value) _pages.Add(string.Empty);
                previsousIndex = _selectedIndex;
                _selectedIndex = value;
            }
        }

        public string selectedPage
        {
            get { return _selectedIndex < 0 ? null : _pages[_selectedIndex]; }
            set { SetSelectedPage(value); }
        }

        public void SetSelectedIndex(int value) { selectedIndex = value; }

        public void SetSelectedPage(string value)
        {
            int index = _pages.IndexOf(value);
            if (index < 0)
            {
                index = _pages.Count;
                _pages.Add(value);
            }
            selectedIndex = index;
        }
    }

    // A play of a finite number of times completes within Play and calls its callback there; a
    // negative count loops (playing stays true) until Stop.
    public class Transition
    {
        PlayCompleteCallback _onComplete;
        public string name;
        public bool playing { get; private set; }

        public void Play() { Play(1, 0, null); }
        public void Play(PlayCompleteCallback onComplete) { Play(1, 0, onComplete); }

        public void Play(int times, float delay, PlayCompleteCallback onComplete)
        {
            if (playing) Stop(true, true);
            playing = true;
            _onComplete = onComplete;
            if (times >= 0) Stop(true, true);
        }

        public void Stop() { Stop(true, false); }

        public void Stop(bool setToComplete, bool processCallback)
        {
            if (!playing) return;
            playing = false;
            PlayCompleteCallback callback = _onComplete;
            _onComplete = null;
            if (processCallback && callback != null) callback();
        }
    }
}
