// Stand-in for the maker's data-conflict template (Renromex.Framework.Templates): when the save on this machine and
// the one on the account service both changed, the resolver shows the two (NewConflictEvent) and the player's choice
// (UseLocal / UseRemote) settles the promise the player service waits on.
using System;
using RSG;
using UnityEngine;

namespace Renromex.Framework.Templates
{
    public class DataConflictException<T> : Exception
    {
        public T LocalData { get; private set; }
        public T RemoteData { get; private set; }

        public DataConflictException(T localData, T remoteData) : base("The save on this device and the one on the server both changed")
        {
            LocalData = localData;
            RemoteData = remoteData;
        }
    }

    public class DataConflictResolver<T>
    {
        public event System.Action<DataConflictException<T>> NewConflictEvent;
        public event System.Action FinishedResolvingEvent;
        /// <summary>Raised when the player has the save from the server in place of its own (newer there, or chosen).</summary>
        public event System.Action<T> NewDataEvent;

        DataConflictException<T> conflict;
        Promise<T> choice;

        /// <summary>Asks for a choice between the two saves; without a NewConflictEvent handler the server's save is taken.</summary>
        public IPromise<T> Resolve(DataConflictException<T> newConflict)
        {
            conflict = newConflict;
            choice = new Promise<T>();
            var result = choice;
            if (NewConflictEvent != null) NewConflictEvent(newConflict);
            else UseRemote();
            return result;
        }

        /// <summary>The player service took the server's save without a conflict (it was newer, nothing changed here).</summary>
        internal void RaiseNewData(T data)
        {
            if (NewDataEvent != null) NewDataEvent(data);
        }

        public void UseLocal() { Finish(false); }
        public void UseRemote() { Finish(true); }

        void Finish(bool remote)
        {
            var pending = choice;
            if (pending == null) return;
            choice = null;
            T data = remote ? conflict.RemoteData : conflict.LocalData;
            pending.Resolve(data);
            if (FinishedResolvingEvent != null) FinishedResolvingEvent();
            if (remote && NewDataEvent != null) NewDataEvent(data);
        }
    }

    /// <summary>The view offering the two saves; its buttons call the choice handed to loading.</summary>
    public class ConflictedDataSelectionView : MonoBehaviour
    {
        public object localData, remoteData;
        public System.Action useLocal, useRemote;

        public void loading(object localData, System.Action useLocal, object remoteData, System.Action useRemote)
        {
            this.localData = localData;
            this.useLocal = useLocal;
            this.remoteData = remoteData;
            this.useRemote = useRemote;
        }
    }
}
