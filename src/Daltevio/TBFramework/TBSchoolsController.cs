// The game's own class (missing from the first commit): passes on the app's state changes (e.g. "FormSlider_Open")
// to whoever listens, such as a classroom version of the app.
using System;

namespace Daltevio.TBFramework
{
    public static class TBSchoolsController
    {
        public static event Action<string> StateChanged;

        public static string state { get; private set; }

        public static void stateChangeEvent(string newState)
        {
            state = newState;
            if (StateChanged != null) StateChanged(newState);
        }
    }
}
