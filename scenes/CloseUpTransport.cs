// "CloseUp Transport"'s own content: two elevator banks under manual control (a tap on a floor sends the car, a tap on
// its door lets the first in the queue in, a drag or flick moves it and it settles on a floor), TransportCloseupSetup
// giving each bank its car over the close-up building's floors, the elevator manager and the people, who head for the
// elevator when tapped.
using UnityEngine;

namespace Scenes
{
    public static class CloseUpTransport
    {
        static readonly float[] BanksX = { -0.5f, 0.5f };

        public static void Build(CloseUp c)
        {
            // The close-up building makes its floors in its Awake and announces it (BuildingGeneratorInitialized, FloorAdded);
            // the setup, the banks and the people manager must hear it, so they wake first: under the state manager,
            // which the scene wakes before the building.
            var early = c.States.transform;
            var manager = Elevators.Manager();
            var people = People.Manager<TransportCloseupScenePeopleManager>();
            people.transform.SetParent(early, false);
            people.elevatorManager = manager;

            var setup = Scenes.Build.Child("Elevators", early).AddComponent<TransportCloseupSetup>();
            setup.elevatorManager = manager;
            setup.peopleManager = people;
            setup.elevatorBanks = new ElevatorBank[BanksX.Length];
            for (int i = 0; i < BanksX.Length; i++)
                setup.elevatorBanks[i] = Elevators.Bank(i, BanksX[i], setup.transform);
        }
    }
}
