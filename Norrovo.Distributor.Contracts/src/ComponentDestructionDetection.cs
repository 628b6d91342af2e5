/*
 * These types carry the event plumbing for a detection flow. ComponentDestructionDetection groups
 * a ChecksumValidator, a LicenseAllocation and a DestructionMonitor and exposes a Triggered event.
 * DestructionMonitor holds a countdown, a timer, a context and an ObserverRegistry, and it exposes
 * a Detected event. The event accessors, the monitor's handlers and Subscribe all pass their
 * arguments to PermutedExecutionServices.ExecuteMethod, and no delegate field is declared for them
 * here. ObserverRegistry keeps its subscribers as keys of a concurrent dictionary, and
 * DisposableAction turns any action into an IDisposable.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Threading;
using Jalvavel.Agent.Core.Execution;

public sealed class ComponentDestructionDetection
{
    public ChecksumValidator Validator;

    public LicenseAllocation Allocation;

    public DestructionMonitor Monitor;

    /// <summary>
    /// No backing delegate is declared, so subscribing and unsubscribing both go through
    /// ExecuteMethod with the handler as the single argument. NoInlining keeps each accessor a
    /// separate call.
    /// </summary>
    public event EventHandler<EventArgs> Triggered
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        add
        {
            PermutedExecutionServices.ExecuteMethod(
                this, "e25d09f51097479c91e5a0e978faf8d0", "D16378FAC19807C740D2B3A03F5AEDBA", new object[1]
                {
                    value
                }, null, null);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        remove
        {
            PermutedExecutionServices.ExecuteMethod(
                this, "f15f3ddfae5c4f029aecf09942b6d6b6", "D16378FAC19807C740D2B3A03F5AEDBA", new object[1]
                {
                    value
                }, null, null);
        }
    }

    /// <summary>
    /// Wrap pairs this instance's Tag with the given byte array as a two-item tuple.
    /// </summary>
    public sealed class TaggedPayload
    {
        public object Tag;

        public Tuple<object, byte[]> Wrap(byte[] data)
        {
            return Tuple.Create(Tag, data);
        }
    }

    /// <summary>
    /// Wrap works like TaggedPayload.Wrap but puts null in the first item. WrapCache is a static
    /// field of the matching delegate type and is null until something assigns it.
    /// </summary>
    [Serializable]
    public sealed class UntaggedPayload
    {
        public static Func<byte[], Tuple<object, byte[]>> WrapCache;

        public static readonly UntaggedPayload Instance = new UntaggedPayload();

        public Tuple<object, byte[]> Wrap(byte[] data)
        {
            return Tuple.Create<object, byte[]>(default(object), data);
        }
    }
}

public sealed class DestructionMonitor
{
    public Mf2025_fensadex Source;

    /// <summary>
    /// A CountdownEvent becomes signaled once its count reaches zero.
    /// </summary>
    public CountdownEvent Outstanding;

    public Timer CheckTimer;

    public MK2025_fensadex Context;

    public ObserverRegistry Observers;

    /// <summary>
    /// HandleEvent has the EventHandler shape and HandleTimer has the TimerCallback shape, so
    /// either can be wired to an event or to a System.Threading.Timer. The work of both is done by
    /// ExecuteMethod.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void HandleEvent(object sender, EventArgs e)
    {
        PermutedExecutionServices.ExecuteMethod(
            this, "0ad0c465bbfc42bea5876f895425e030", "D16378FAC19807C740D2B3A03F5AEDBA", new object[2]
            {
                sender, e
            }, null, null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void HandleTimer(object state)
    {
        PermutedExecutionServices.ExecuteMethod(
            this, "cc4c8b9b1cee413e8a62b1c71ab70920", "D16378FAC19807C740D2B3A03F5AEDBA", new object[1]
            {
                state
            }, null, null);
    }

    public event EventHandler<EventArgs> Detected
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        add
        {
            PermutedExecutionServices.ExecuteMethod(
                this, "95e2951f81dd4d63aa1f4fd1b411afce", "D16378FAC19807C740D2B3A03F5AEDBA", new object[1]
                {
                    value
                }, null, null);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        remove
        {
            PermutedExecutionServices.ExecuteMethod(
                this, "f7ff9831b7dd4d7c92cf81e051d7e74f", "D16378FAC19807C740D2B3A03F5AEDBA", new object[1]
                {
                    value
                }, null, null);
        }
    }
}

public sealed class ObserverRegistry : IObservable<object>
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public IDisposable Subscribe(IObserver<object> observer)
    {
        return (IDisposable)PermutedExecutionServices.ExecuteMethod(
            this, "e833f6c9b9644d91b2cd8897253dfd94", "D16378FAC19807C740D2B3A03F5AEDBA", new object[1]
            {
                observer
            }, null, null);
    }

    /// <summary>
    /// The dictionary serves as a thread-safe set: the observer is the key and the byte value
    /// carries nothing, so a given observer appears at most once.
    /// </summary>
    public readonly ConcurrentDictionary<IObserver<object>, byte> Subscribers = new ConcurrentDictionary<IObserver<object>, byte>();

    public sealed class Unsubscriber
    {
        public ObserverRegistry Registry;

        public IObserver<object> Observer;

        /// <summary>
        /// TryRemove returns false and changes nothing when Observer is absent, so a second call
        /// has no effect. A null Observer makes TryRemove throw ArgumentNullException.
        /// </summary>
        public void Remove()
        {
            byte ignored;
            Registry.Subscribers.TryRemove(Observer, out ignored);
        }
    }
}

/// <summary>
/// Dispose is an explicit interface member, so it is reached only through an IDisposable reference
/// or a using block. Each call runs the action again, and a null action makes Dispose throw
/// NullReferenceException.
/// </summary>
public class DisposableAction : IDisposable
{
    private readonly Action action;

    public DisposableAction(Action onDispose)
    {
        action = onDispose;
    }

    void IDisposable.Dispose()
    {
        action();
    }
}
