/*
 * Runs a stage as a state machine: load a room, start it, play it, then either exit to the next
 * room or finish once the player dies. The constructor shuffles the standard room layouts and four
 * backgrounds. LoadRoom hands the room building to TaskManager, whose completion callback marks
 * the room loaded and makes it current, after which the caller invokes StartRoom. Update scales
 * and advances the stage timer, runs room and player only while Playing, and moves between states
 * once fixed delays measured on Timer.DefaultTimer pass. Events report each transition, and the
 * caller drives LoadNextRoom after RoomComplete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quasar.Global;
using Quasar.GameUtils.Logic.Mode;
using JohnnyCarnage.Logic.Stage.Definition;
using JohnnyCarnage.Logic.Stage.Room;
using Quasar.GameUtils.Tasks;
using Microsoft.Xna.Framework;
using JohnnyCarnage.Scores;

namespace JohnnyCarnage.Logic.Stage
{
    internal class Stage : IStage, IDisposable
    {
        /// <summary>
        /// Delays in Timer.DefaultTimer units, each measured from the moment its state is entered.
        /// </summary>
        private const int FINISH_TIME = 4000;
        private const int START_TIME = 2000;
        private const int EXIT_ROOM_TIME = 2000;

        public event Action<Stage> OnGameFinished;
        public event Action<Room.Room> OnStartRoom;
        public event Action OnStartPlayingRoom;
        public event Action OnRoomLoaded;
        public event Action OnStartRoomLoad;
        public event Action OnRoomComplete;
        public event Action OnExitRoom;

        private StageState state;

        /// <summary>
        /// Game-time clock that is paused outside play and slowed in bullet time; the state delays
        /// use Timer.DefaultTimer instead, so they keep running while this clock is paused.
        /// </summary>
        private Timer stageTimer = new Timer();

        /// <summary>
        /// Shuffled queue of layouts consumed through nextRoomId and reshuffled once it is used up.
        /// </summary>
        private List<RoomLayoutDefinition> rooms = new List<RoomLayoutDefinition>();
        private List<StageBackground> backgrounds = new List<StageBackground>(4);

        private Player player;

        private Room.Room currentRoom;
        /// <summary>
        /// Built by the posted load task; it becomes currentRoom only in _OnRoomLoaded.
        /// </summary>
        private Room.Room loadedRoom;

        private bool roomLoaded = false;
        private long roomLoadTime;

        /// <summary>
        /// Grows by 5 for every room advanced and is passed to each new Room.
        /// </summary>
        private int difficultyLevel;
        private int roomIndex;

        private long exitRoomTime;
        private long startRoomTime;
        private long finishTime;

        /// <summary>
        /// Positions in rooms and backgrounds for the next load.
        /// </summary>
        private int nextRoomId;
        private int nextBackground;

        public StageState StageState
        {
            get { return state; }
        }

        public bool IsInPlayableState
        {
            get { return state == StageState.Playing; }
        }

        public Timer Timer
        {
            get
            {
                return stageTimer;
            }
        }

        public Player Player
        {
            get { return player; }
        }

        public Room.Room CurrentRoom
        {
            get { return currentRoom; }
        }

        public Room.Room LoadedRoom
        {
            get { return loadedRoom; }
        }

        public bool RoomLoaded
        {
            get { return roomLoaded; }
        }

        public int RoomIndex
        {
            get { return roomIndex; }
        }

        public Stage()
        {
            RoomLayoutDefinitionManager.GetLayouts(RoomTypes.Standard, 0, rooms);
            GameMath.Shuffle(rooms);

            // Lists the four StageBackground values 0 to 3 so they can be shuffled into a random
            // rotation.
            for(int i = 0; i < 4; ++i)
                backgrounds.Add((StageBackground)i);

            GameMath.Shuffle(backgrounds);
        }
        public void SetPlayer(Microsoft.Xna.Framework.PlayerIndex playerIndex)
        {
            player = new Player(this, playerIndex);
        }
        private void SetRoom(Room.Room room)
        {
            currentRoom = room;
        }
        public void StartGame()
        {
            stageTimer.Reset();

            LoadRoom();
        }
        public void StartRoom()
        {
            // Room instances are created before the player is placed at the room's start position.
            currentRoom.CreateInstances();

            if (player != null)
            {
                player.SetRoom(currentRoom, currentRoom.GetPlayerStartPosition());
            }

            state = StageState.StartingRoom;
            // The start delay is measured on DefaultTimer, so it passes even while stageTimer is
            // paused.
            startRoomTime = Timer.DefaultTimer.TotalTime;

            if (OnStartRoom != null)
                OnStartRoom(currentRoom);
        }
        private void LoadRoom()
        {
            state = StageState.LoadingRoom;
            roomLoaded = false;
            roomLoadTime = stageTimer.TotalTime;
            // LoadRoom(object) is posted as the work and _OnRoomLoaded as the completion;
            // roomLoaded stays false until the completion runs.
            TaskManager.Post(LoadRoom, null, _OnRoomLoaded);

            if(OnStartRoomLoad != null)
                OnStartRoomLoad();
        }
        private void LoadRoom(object parameters)
        {
            loadedRoom = new Room.Room(this, RoomTypes.Standard, difficultyLevel);

            // Once every layout has been used the list is reshuffled and restarted; e.g. with 3
            // layouts the fourth load reshuffles first.
            if(nextRoomId == rooms.Count)
            {
                GameMath.Shuffle(rooms);
                nextRoomId = 0;
            }

            loadedRoom.SetBackground(backgrounds[nextBackground++]);

            // After the last background of the rotation is used the list is reshuffled; if the one
            // just shown lands first it is swapped to the end, so no background repeats across the
            // boundary. E.g. [A,B,C,D] ends on D, a shuffle to [D,A,C,B] becomes [B,A,C,D].
            if(nextBackground >= backgrounds.Count)
            {
                var lastBg = backgrounds[backgrounds.Count - 1];
                
                GameMath.Shuffle(backgrounds);

                if (lastBg == backgrounds[0])
                {
                    backgrounds[0] = backgrounds[backgrounds.Count - 1];
                    backgrounds[backgrounds.Count - 1] = lastBg;
                }

                nextBackground = 0;
            }

            loadedRoom.SetLayout(rooms[nextRoomId++]);
        }

        private void _OnRoomLoaded(object parameters)
        {
            roomLoaded = true;
            if (OnRoomLoaded != null)
                OnRoomLoaded();

            // OnRoomLoaded handlers run before the swap, so CurrentRoom inside them still refers
            // to the previous room.
            SetRoom(loadedRoom);
        }

        public void Pause()
        {
            // Only a playing stage can pause; calls in any other state are ignored.
            if (state != StageState.Playing)
                return;

            stageTimer.Pause();

            state = StageState.Paused;
        }
        public void Resume()
        {
            if (state != StageState.Paused)
                return;

            stageTimer.Resume();

            state = StageState.Playing;
        }

        public bool IsPaused
        {
            get { return state == StageState.Paused; }
        }

        public bool IsFinished
        {
            get { return state == StageState.Finished; }
        }

        public void Update()
        {
            if(state == StageState.Playing)
            {
                // Bullet time aims for quarter speed.
                float targetSpeed = player.IsBulletTime ? 0.25f : 1.0f;

                // Slowing down applies at once; returning toward full speed is eased by Damping
                // with factor 0.95 on each Update.
                if (targetSpeed < stageTimer.TimeScale)
                {
                    stageTimer.TimeScale = targetSpeed;
                }
                else
                {
                    stageTimer.TimeScale = GameMath.Damping(stageTimer.TimeScale, targetSpeed, 0.95f);
                }
            }
            else
            {
                // Every non-playing state runs the clock at full scale.
                stageTimer.TimeScale = 1.0f;
            }

            stageTimer.Clock(0.035f);

            switch(StageState)
            {
                case StageState.StartingRoom:
                    // After START_TIME play begins and stageTimer resumes, because ExitRoom or
                    // PlayerDead may have paused it earlier.
                    if(Timer.DefaultTimer.TimeSince(startRoomTime) >= START_TIME)
                    {
                        state = StageState.Playing;
                        stageTimer.Resume();

                        if (OnStartPlayingRoom != null)
                            OnStartPlayingRoom();
                    }
                    break;
                case StageState.Playing:
                    // The room is updated before the player on each tick.
                    UpdateElements();
                    break;
                case StageState.Finishing:
                    if(Timer.DefaultTimer.TimeSince(finishTime) >= FINISH_TIME)
                    {
                        FinishStage();
                    }
                    break;
                case StageState.ExitingRoom:
                    if (Timer.DefaultTimer.TimeSince(exitRoomTime) >= EXIT_ROOM_TIME)
                        RoomCompleted();
                    break;
                default:
                    break;
            }
        }

        private void UpdateElements()
        {
            currentRoom.Update();
            player.Update();
        }

        /// <summary>
        /// Enters Finishing and freezes game time; Update calls FinishStage once FINISH_TIME has
        /// passed.
        /// </summary>
        public void PlayerDead()
        {
            state = StageState.Finishing;
            stageTimer.Pause();
            finishTime = Timer.DefaultTimer.TotalTime;
        }

        public void ExitRoom()
        {
            state = StageState.ExitingRoom;
            exitRoomTime = Timer.DefaultTimer.TotalTime;
            stageTimer.Pause();

            if (OnExitRoom != null)
                OnExitRoom();
        }

        private void RoomCompleted()
        {
            // Divides Time by 1000 rounding up (for integer values): 2500 gives 3 and 2000 gives
            // 2; the result is multiplied by the per-room time score.
            var accTime = (player.Attributes.Time + 999) / 1000;
            player.Attributes.AddScore(accTime * GameGlobals.Score_Time(roomIndex));

            // Stays in RoomComplete until the caller invokes LoadNextRoom.
            state = StageState.RoomComplete;
            if (OnRoomComplete != null)
                OnRoomComplete();
        }
        public void LoadNextRoom()
        {
            // Each next room gets 5 more difficulty and a higher index, which also raises the time
            // score lookup in RoomCompleted.
            difficultyLevel += 5;
            roomIndex++;
            player.NextRoom();
            LoadRoom();
        }
        public void FinishStage()
        {
            state = StageState.Finished;
            if (OnGameFinished != null)
                OnGameFinished(this);
        }

        /// <summary>
        /// Dispose drops the timer reference and sets Finished, so IsFinished reads true
        /// afterwards.
        /// </summary>
        ~Stage()
        {
            this.Dispose();
        }
        public void Dispose()
        {
            stageTimer = null;
            state = StageState.Finished;
        }
    }
}
