/*
 * Double-buffered values passed from a writer to readers. The writer fills the buffer returned by
 * GetEdit, and Commit then swaps which buffer is latest and marks it pending. Fire raises Updated
 * with the latest buffer once per pending commit, and PerformOnLatest runs callbacks on the latest
 * buffer under the lock, so a Commit cannot swap it mid-call. The two-type variant stores T but
 * exposes IT. The converter re-maps another source through a function, the holder forwards to a
 * replaceable source, and the SmartFireAndForget classes add nothing.
 */
using System;
using System.Reflection;

namespace Ixsalin.Core
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class ThreadSafeSmartFireAndForget<T> : BaseSimpleUpdatable<T>, ISmartFireAndForget<T>
    {
        /// <summary>
        /// The two buffers: when isFirst is true, one is latest and two is the edit buffer.
        /// </summary>
        private T one;
        private T two;

        private bool isFirst;

        private bool readyToFire;

        private object padlock;

        public ThreadSafeSmartFireAndForget()
            : this(default(T), default(T))
        {

        }
        public ThreadSafeSmartFireAndForget(T one, T two)
        {
            this.one = one;
            this.two = two;

            this.isFirst = true;

            this.readyToFire = false;

            this.padlock = new object();
        }

        public T GetEdit()
        {
            // Taken without the lock. Initially the writer edits two; after a Commit, two is
            // latest and the next edit goes to one. For reference types the same two objects
            // alternate, so each edit overwrites what was latest before the previous commit.
            if (isFirst) return two;
            else return one;
        }
        public void Commit()
        {
            lock (padlock)
            {
                // The flip and the pending flag change together under the lock.
                isFirst = !isFirst;
                readyToFire = true;
            }
        }
        public void Fire()
        {
            // Unlocked early exit. Several commits between Fires produce one event carrying the
            // newest buffer.
            if (!readyToFire) return;

            lock (padlock)
            {
                // Updated is raised while the lock is held, so a Commit from another thread waits
                // until the handlers return.
                FireUpdated(isFirst ? one : two);
                readyToFire = false;
            }
        }

        public void PerformOnLatest(Action<T> action)
        {
            lock (padlock)
            {
                // The buffer stays stable only while the callback runs; after that a Commit can
                // hand it back to the writer through GetEdit.
                action(isFirst ? one : two);
            }
        }
        public Ret PerformOnLatest<Ret>(Func<T, Ret> func)
        {
            lock (padlock)
            {
                return func(isFirst ? one : two);
            }
        }
        public Ret PerformOnLatest<P1, Ret>(Func<T, P1, Ret> func, P1 p1)
        {
            lock (padlock)
            {
                return func(isFirst ? one : two, p1);
            }
        }
        public Ret PerformOnLatest<P1, P2, Ret>(Func<T, P1, P2, Ret> func, P1 p1, P2 p2)
        {
            lock (padlock)
            {
                return func(isFirst ? one : two, p1, p2);
            }
        }
    }

    /// <summary>
    /// Same swap rules as above, but it stores the concrete T, so GetEdit gives the writer the full
    /// type while readers receive IT.
    /// </summary>
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class ThreadSafeSmartFireAndForget<IT, T> : BaseSimpleUpdatable<IT>, ISmartFireAndForget<IT> 
        where T : IT
    {
        private T one;
        private T two;

        private bool isFirst;

        private bool readyToFire;

        private object padlock;

        public ThreadSafeSmartFireAndForget()
            : this(default(T), default(T))
        {

        }
        public ThreadSafeSmartFireAndForget(T one, T two)
        {
            this.one = one;
            this.two = two;

            this.isFirst = true;

            this.readyToFire = false;

            this.padlock = new object();
        }

        public T GetEdit()
        {
            if (isFirst) return two;
            else return one;
        }
        public void Commit()
        {
            lock (padlock)
            {
                isFirst = !isFirst;
                readyToFire = true;
            }
        }
        public void Fire()
        {
            if (!readyToFire) return;

            lock (padlock)
            {
                FireUpdated(isFirst ? one : two);
                readyToFire = false;
            }
        }

        public void PerformOnLatest(Action<IT> action)
        {
            lock (padlock)
            {
                action(isFirst ? one : two);
            }
        }
        public Ret PerformOnLatest<Ret>(Func<IT, Ret> func)
        {
            lock (padlock)
            {
                return func(isFirst ? one : two);
            }
        }
        public Ret PerformOnLatest<P1, Ret>(Func<IT, P1, Ret> func, P1 p1)
        {
            lock (padlock)
            {
                return func(isFirst ? one : two, p1);
            }
        }
        public Ret PerformOnLatest<P1, P2, Ret>(Func<IT, P1, P2, Ret> func, P1 p1, P2 p2)
        {
            lock (padlock)
            {
                return func(isFirst ? one : two, p1, p2);
            }
        }
    }

    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class SmartFireAndForgetConverter<T, U> : BaseSimpleUpdatable<T>, ISmartFireAndForget<T>
    {
        private ISmartFireAndForget<U> smartFF;
        private Func<U, T> converter;

        /// <summary>
        /// Each source Updated is converted and re-raised. The converter runs on every event and
        /// every PerformOnLatest, and no converted value is kept.
        /// </summary>
        public SmartFireAndForgetConverter(ISmartFireAndForget<U> smartFF, Func<U, T> converter)
        {
            this.smartFF = smartFF;
            this.converter = converter;

            smartFF.Updated += SmartFFUpdated;
        }
        private void SmartFFUpdated(U u)
        {
            FireUpdated(converter(u));
        }

        public void PerformOnLatest(Action<T> action)
        {
            // The conversion and the callback run inside the source's PerformOnLatest, so they get
            // whatever protection the source gives there.
            smartFF.PerformOnLatest((u) =>
            {
                action(converter(u));
            });
        }
        public Ret PerformOnLatest<Ret>(Func<T, Ret> func)
        {
            return smartFF.PerformOnLatest<Ret>((u) => {
                return func(converter(u));
            });
        }
        public Ret PerformOnLatest<P1, Ret>(Func<T, P1, Ret> func, P1 p1)
        {
            // Extra arguments travel through the closure, so every overload forwards to the
            // source's single-argument form.
            return smartFF.PerformOnLatest<Ret>((u) => {
                return func(converter(u), p1);
            });
        }
        public Ret PerformOnLatest<P1, P2, Ret>(Func<T, P1, P2, Ret> func, P1 p1, P2 p2)
        {
            return smartFF.PerformOnLatest<Ret>((u) =>
            {
                return func(converter(u), p1, p2);
            });
        }
    }

    /// <summary>
    /// Adds nothing to ThreadSafeSmartFireAndForget&lt;T&gt;.
    /// </summary>
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class SmartFireAndForget<T> : ThreadSafeSmartFireAndForget<T>
    {
    }
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class SmartFireAndForget<IT, T> : ThreadSafeSmartFireAndForget<IT, T> where T : IT
    {
    }

    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class SmartFireAndForgetHolder<T> : BaseSimpleUpdatable<T>, ISmartFireAndForget<T>
    {
        /// <summary>
        /// May be null, either before Set or after Clear.
        /// </summary>
        private ISmartFireAndForget<T> ff;

        public void Clear()
        {
            Set(null);
        }
        public void Set(ISmartFireAndForget<T> value)
        {
            // Detaching before attaching means only the current source's updates are forwarded.
            if (ff != null) ff.Updated -= OnUpdated;
            ff = value;
            if (ff != null) ff.Updated += OnUpdated;
        }

        private void OnUpdated(T t)
        {
            FireUpdated(t);
        }

        // ISmartFireAndForget
        public void PerformOnLatest(Action<T> action)
        {
            // With no source, the action overload does nothing and the others return default(Ret),
            // such as null, 0 or false.
            if (ff == null) return;
            ff.PerformOnLatest(action);
        }
        public Ret PerformOnLatest<Ret>(Func<T, Ret> func)
        {
            if (ff == null) return default(Ret);
            return ff.PerformOnLatest(func);
        }
        public Ret PerformOnLatest<P1, Ret>(Func<T, P1, Ret> func, P1 p1)
        {
            if (ff == null) return default(Ret);
            return ff.PerformOnLatest(func, p1);
        }
        public Ret PerformOnLatest<P1, P2, Ret>(Func<T, P1, P2, Ret> func, P1 p1, P2 p2)
        {
            if (ff == null) return default(Ret);
            return ff.PerformOnLatest(func, p1, p2);
        }
    }
}
