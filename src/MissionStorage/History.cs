/*
 * Keeps a bounded undo/redo log of user edits to the mission. AddActionLog appends entries, and
 * Undo and Redo move a pointer through them. They reapply each entry's stored previous or new
 * waypoint position through MainView.Mission.ModifyPosition. Any mission change other than Modify
 * wipes the log.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace torsaFen.MissionStorage
{
    public class EventArgsUserAction : EventArgs
    {
        public UserAction Action;
        public bool isUserAction;

        public new static readonly EventArgsUserAction Empty;
    }

    public class MissionActionsTracker
    {
        /// <summary>
        /// Cap on stored entries; once it is reached, the oldest entry is dropped for each new one.
        /// </summary>
        private const int MAX_UNDO_HISTORY_COUNT = 10;
        /// <summary>
        /// Number of entries currently applied. Entries below it can be undone; entries from it
        /// upward can be redone.
        /// </summary>
        private int actionPointer = 0;
        private List<UserAction> userActions = new List<UserAction>();

        public MissionActionsTracker(Mission _mission)
        {
            _mission.CollectionChanged += (s, e) =>
            {
                // Modify events keep the log; every other Mission.Action clears it and resets the
                // pointer.
                if (e.Action == Mission.Action.Modify) return;
                Clear();
            };
        }

        private void Clear()
        {
            userActions.Clear();
            actionPointer = 0;
        }

        public void Undo()
        {
            if (actionPointer > 0)
            {
                // Pre-decrement: with the pointer at 3, entry 2 is undone and the pointer becomes
                // 2.
                var action = userActions[--actionPointer];
                UndoAction(action);
            }
        }

        public void Redo()
        {
            if (actionPointer < userActions.Count)
            {
                // Post-increment: with the pointer at 2, entry 2 is redone and the pointer becomes
                // 3.
                var action = userActions[actionPointer++];
                RedoAction(action);
            }
        }

        /// <summary>
        /// Entries whose index is outside the current mission are skipped, though the pointer has
        /// already moved past them. Only MODIFIED_POSITION is acted on.
        /// </summary>
        private void UndoAction(UserAction action)
        {
            if (action.waypointID < 0 || !(action.waypointID < MainView.Mission.WaypointCount)) return;
            switch (action.type)
            {
                case USER_ACTION_TYPE.MODIFIED_POSITION:
                    int wp_index = action.waypointID;
                    MainView.Mission.ModifyPosition(wp_index, action.prevWaypointState.toLatLonAlt(), false, false);
                    break;
            }
        }

        private void RedoAction(UserAction action)
        {
            if(action.waypointID < 0 || !(action.waypointID < MainView.Mission.WaypointCount)) return;
            switch (action.type)
            {
                case USER_ACTION_TYPE.MODIFIED_POSITION:
                    int wp_index = action.waypointID;
                    MainView.Mission.ModifyPosition(wp_index, action.newWaypointState.toLatLonAlt(), false, false);
                    break;
            }
        }

        internal void AddActionLog(UserAction action)
        {
            // A new action discards the redo tail: with 6 entries and the pointer at 4, entries 4
            // and 5 go. Then, at 10 entries, the oldest is dropped, so the count stays at most 10
            // and the pointer ends at the new count.
            if (actionPointer < userActions.Count) userActions.RemoveRange(actionPointer, userActions.Count - actionPointer);
            if (userActions.Count >= MAX_UNDO_HISTORY_COUNT) userActions.RemoveAt(0);
            userActions.Add(action);
            actionPointer = userActions.Count;
        }

    }
}
