// Stand-in for Unity Addressables' operation handles (the Addressables package is not available
// here). A handle finishes on the next engine frame, or at once through WaitForCompletion.
using System;
using System.Collections.Generic;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None, Succeeded, Failed }

    /// <summary>
    /// This is a class, whereas Addressables' handle is a struct, so a handle here can be null.
    /// </summary>
    public class AsyncOperationHandle
    {
        private static readonly List<AsyncOperationHandle> _pending = new List<AsyncOperationHandle>();
        private static bool _hooked;

        private Func<object> _work;
        private List<Action> _handlers = new List<Action>();

        public AsyncOperationStatus Status { get; private set; }
        public bool IsDone { get { return Status != AsyncOperationStatus.None; } }
        public object Result { get; private set; }

        public event Action<AsyncOperationHandle> Completed
        {
            add { OnDone(() => value(this)); }
            // Removing a Completed handler does nothing here, while in Addressables -= detaches
            // it.
            remove { }
        }

        internal AsyncOperationHandle(Func<object> work)
        {
            _work = work;
            if (!_hooked) { _hooked = true; EngineHost.OnFrame += Tick; }
            _pending.Add(this);
        }

        public object WaitForCompletion()
        {
            Complete();
            return Result;
        }

        // A handler added after completion runs at once.
        protected void OnDone(Action handler)
        {
            if (IsDone) Call(handler);
            else _handlers.Add(handler);
        }

        private static void Tick()
        {
            var now = _pending.ToArray();
            _pending.Clear();
            foreach (var op in now) op.Complete();
        }

        private void Complete()
        {
            if (IsDone) return;
            _pending.Remove(this);
            try { Result = _work(); Status = AsyncOperationStatus.Succeeded; }
            catch (Exception e) { Status = AsyncOperationStatus.Failed; EngineHost.Report(e); }
            foreach (var h in _handlers) Call(h);
            _handlers.Clear();
        }

        private static void Call(Action h)
        {
            try { h(); }
            catch (Exception e) { EngineHost.Report(e); }
        }
    }

    public class AsyncOperationHandle<T> : AsyncOperationHandle
    {
        internal AsyncOperationHandle(Func<T> work) : base(() => work()) { }

        public new T Result { get { return (T)base.Result; } }

        public new event Action<AsyncOperationHandle<T>> Completed
        {
            add { OnDone(() => value(this)); }
            remove { }
        }

        public new T WaitForCompletion()
        {
            base.WaitForCompletion();
            return Result;
        }
    }
}
