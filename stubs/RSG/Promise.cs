// Stand-in for RSG C# Promises (RSG.IPromise, IPromise<T>, Promise, Promise<T>): a small working implementation.
// A promise is resolved or rejected once; handlers added before then wait, handlers added after run at once.
// Then returns a new promise settled by the handler's outcome (a throwing handler rejects it; a rejection handler
// that returns resolves it); a rejection with no handler passes down the chain. Done ends a chain and writes a
// rejection that reached it to the log.
using System;
using System.Collections.Generic;

namespace RSG
{
    public enum PromiseState { Pending, Rejected, Resolved }

    public interface IPromise
    {
        IPromise Then(Action onResolved);
        IPromise Then(Action onResolved, Action<Exception> onRejected);
        IPromise Then(Func<IPromise> onResolved);
        IPromise<ConvertedT> Then<ConvertedT>(Func<IPromise<ConvertedT>> onResolved);
        IPromise<ConvertedT> Then<ConvertedT>(Func<ConvertedT> onResolved);
        IPromise Catch(Action<Exception> onRejected);
        void Done(Action onResolved);
        void Done();
    }

    public interface IPromise<PromisedT>
    {
        IPromise Then(Action<PromisedT> onResolved);
        IPromise Then(Action<PromisedT> onResolved, Action<Exception> onRejected);
        IPromise Then(Func<PromisedT, IPromise> onResolved);
        IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, IPromise<ConvertedT>> onResolved);
        IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, ConvertedT> transform);
        IPromise<PromisedT> Catch(Action<Exception> onRejected);
        void Done(Action<PromisedT> onResolved);
        void Done();
    }

    public interface IPendingPromise : IPromise
    {
        void Resolve();
        void Reject(Exception ex);
    }

    public interface IPendingPromise<PromisedT> : IPromise<PromisedT>
    {
        void Resolve(PromisedT value);
        void Reject(Exception ex);
    }

    /// <summary>The settling and handler bookkeeping shared by both promise kinds.</summary>
    public abstract class PromiseBase<T>
    {
        List<Action<T>> resolveHandlers = new List<Action<T>>();
        List<Action<Exception>> rejectHandlers = new List<Action<Exception>>();
        T value;
        Exception rejection;

        public PromiseState CurState { get; private set; }

        protected void Settle(T result)
        {
            if (CurState != PromiseState.Pending) throw new InvalidOperationException("Attempt to resolve a promise that is already " + CurState);
            CurState = PromiseState.Resolved;
            value = result;
            var handlers = resolveHandlers;
            resolveHandlers = null;
            rejectHandlers = null;
            foreach (var handler in handlers) handler(result);
        }

        public void Reject(Exception ex)
        {
            if (CurState != PromiseState.Pending) throw new InvalidOperationException("Attempt to reject a promise that is already " + CurState);
            CurState = PromiseState.Rejected;
            rejection = ex;
            var handlers = rejectHandlers;
            resolveHandlers = null;
            rejectHandlers = null;
            foreach (var handler in handlers) handler(ex);
        }

        protected void AddHandlers(Action<T> onResolved, Action<Exception> onRejected)
        {
            if (CurState == PromiseState.Resolved) onResolved(value);
            else if (CurState == PromiseState.Rejected) onRejected(rejection);
            else { resolveHandlers.Add(onResolved); rejectHandlers.Add(onRejected); }
        }

        /// <summary>Runs the rejection handler for a chained promise: handled resolves it, unhandled passes on.</summary>
        protected static void HandleRejection(IPendingPromise next, Action<Exception> onRejected, Exception ex)
        {
            if (onRejected == null) { next.Reject(ex); return; }
            try { onRejected(ex); }
            catch (Exception e) { next.Reject(e); return; }
            next.Resolve();
        }

        protected static void Chain(IPendingPromise next, Func<IPromise> step)
        {
            IPromise inner;
            try { inner = step(); }
            catch (Exception e) { next.Reject(e); return; }
            inner.Then(next.Resolve, next.Reject);
        }

        protected static void Chain<U>(IPendingPromise<U> next, Func<IPromise<U>> step)
        {
            IPromise<U> inner;
            try { inner = step(); }
            catch (Exception e) { next.Reject(e); return; }
            inner.Then(next.Resolve, next.Reject);
        }

        protected void AddDone(Action<T> onResolved)
        {
            AddHandlers(v => { if (onResolved != null) onResolved(v); }, ex => UnityEngine.Debug.LogException(ex));
        }
    }

    public class Promise : PromiseBase<bool>, IPendingPromise
    {
        public Promise() { }

        public Promise(Action<Action, Action<Exception>> resolver)
        {
            try { resolver(Resolve, Reject); }
            catch (Exception e) { if (CurState == PromiseState.Pending) Reject(e); }
        }

        public static IPromise Resolved()
        {
            var promise = new Promise();
            promise.Resolve();
            return promise;
        }

        public static IPromise Rejected(Exception ex)
        {
            var promise = new Promise();
            promise.Reject(ex);
            return promise;
        }

        public void Resolve() { Settle(true); }

        public IPromise Then(Action onResolved) { return Then(onResolved, null); }

        public IPromise Then(Action onResolved, Action<Exception> onRejected)
        {
            var next = new Promise();
            AddHandlers(_ =>
            {
                try { if (onResolved != null) onResolved(); }
                catch (Exception e) { next.Reject(e); return; }
                next.Resolve();
            }, ex => HandleRejection(next, onRejected, ex));
            return next;
        }

        public IPromise Then(Func<IPromise> onResolved)
        {
            var next = new Promise();
            AddHandlers(_ => Chain(next, onResolved), next.Reject);
            return next;
        }

        public IPromise<ConvertedT> Then<ConvertedT>(Func<IPromise<ConvertedT>> onResolved)
        {
            var next = new Promise<ConvertedT>();
            AddHandlers(_ => Chain(next, onResolved), next.Reject);
            return next;
        }

        public IPromise<ConvertedT> Then<ConvertedT>(Func<ConvertedT> onResolved)
        {
            var next = new Promise<ConvertedT>();
            AddHandlers(_ =>
            {
                ConvertedT result;
                try { result = onResolved(); }
                catch (Exception e) { next.Reject(e); return; }
                next.Resolve(result);
            }, next.Reject);
            return next;
        }

        public IPromise Catch(Action<Exception> onRejected) { return Then(null, onRejected); }

        public void Done(Action onResolved) { AddDone(_ => { if (onResolved != null) onResolved(); }); }
        public void Done() { AddDone(null); }
    }

    public class Promise<PromisedT> : PromiseBase<PromisedT>, IPendingPromise<PromisedT>
    {
        public Promise() { }

        public Promise(Action<Action<PromisedT>, Action<Exception>> resolver)
        {
            try { resolver(Resolve, Reject); }
            catch (Exception e) { if (CurState == PromiseState.Pending) Reject(e); }
        }

        public static IPromise<PromisedT> Resolved(PromisedT value)
        {
            var promise = new Promise<PromisedT>();
            promise.Resolve(value);
            return promise;
        }

        public void Resolve(PromisedT value) { Settle(value); }

        public IPromise Then(Action<PromisedT> onResolved) { return Then(onResolved, null); }

        public IPromise Then(Action<PromisedT> onResolved, Action<Exception> onRejected)
        {
            var next = new Promise();
            AddHandlers(v =>
            {
                try { if (onResolved != null) onResolved(v); }
                catch (Exception e) { next.Reject(e); return; }
                next.Resolve();
            }, ex => HandleRejection(next, onRejected, ex));
            return next;
        }

        public IPromise Then(Func<PromisedT, IPromise> onResolved)
        {
            var next = new Promise();
            AddHandlers(v => Chain(next, () => onResolved(v)), next.Reject);
            return next;
        }

        public IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, IPromise<ConvertedT>> onResolved)
        {
            var next = new Promise<ConvertedT>();
            AddHandlers(v => Chain(next, () => onResolved(v)), next.Reject);
            return next;
        }

        public IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, ConvertedT> transform)
        {
            var next = new Promise<ConvertedT>();
            AddHandlers(v =>
            {
                ConvertedT result;
                try { result = transform(v); }
                catch (Exception e) { next.Reject(e); return; }
                next.Resolve(result);
            }, next.Reject);
            return next;
        }

        public IPromise<PromisedT> Catch(Action<Exception> onRejected)
        {
            var next = new Promise<PromisedT>();
            // As in RSG: a handled rejection leaves the returned promise pending (there is no value to give it).
            AddHandlers(next.Resolve, ex =>
            {
                try { onRejected(ex); }
                catch (Exception e) { next.Reject(e); }
            });
            return next;
        }

        public void Done(Action<PromisedT> onResolved) { AddDone(onResolved); }
        public void Done() { AddDone(null); }
    }
}
