// Stand-in for Unity's message dispatch (by reflection, public or private) and coroutine scheduler.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until - 1e-5f; } }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }
    public partial class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal object waitFor;
        internal int yieldFrame;
        internal float until;
        internal bool done;
    }

    static class Coroutines
    {
        internal enum Phase { Update, Fixed, EndOfFrame }
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static void Clear() { running.Clear(); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var co = new Coroutine { owner = owner, routine = routine, methodName = name };
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            running.Add(co);
            Advance(co);
            return co;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in running.Where(c => c.owner == (object)owner && which(c)).ToList())
            {
                co.done = true;
                running.Remove(co);
            }
        }

        static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || co.done) { co.done = true; running.Remove(co); return; }
            object y = co.routine.Current;
            co.yieldFrame = Time.frameCount;
            co.waitFor = y;
            if (y is WaitForSeconds w) co.until = Time.time + w.seconds;
            else if (y is IEnumerator e && !(y is CustomYieldInstruction)) co.waitFor = Start(co.owner, e, null);
        }

        static bool Ready(Coroutine co, Phase phase)
        {
            object w = co.waitFor;
            switch (w)
            {
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
                case WaitForFixedUpdate _: return phase == Phase.Fixed;
                case WaitForSeconds _: return phase == Phase.Update && Time.time >= co.until - 1e-5f && Time.frameCount > co.yieldFrame;
                case Coroutine c: return phase == Phase.Update && c.done;
                case CustomYieldInstruction cy: return phase == Phase.Update && Time.frameCount > co.yieldFrame && !cy.keepWaiting;
                case AsyncOperation op: return phase == Phase.Update && Time.frameCount > co.yieldFrame && op.isDone;
                default:
                    if (w != null && Host.CustomWait != null)
                    {
                        bool? r = Host.CustomWait(w);
                        if (r != null) return phase == Phase.Update && r.Value;
                    }
                    return phase == Phase.Update && Time.frameCount > co.yieldFrame;
            }
        }

        internal static void Resume(Phase phase)
        {
            foreach (Coroutine co in running.ToList())
            {
                if (co.done || !running.Contains(co)) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; running.Remove(co); continue; }
                if (Ready(co, phase)) Advance(co);
            }
        }
    }

    public static partial class Host
    {
        /// <summary>Lets other parts of the stand-in (WWW) say whether a yielded object is finished: null if unknown.</summary>
        internal static Func<object, bool?> CustomWait;
    }

    static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsAbstract && !m.ContainsGenericParameters && m.GetParameters().Length <= 1 && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition() || SameSig(x, m)))
                        list.Add(m);
            return cache[(type, name)] = list.ToArray();
        }
        static bool SameSig(MethodInfo a, MethodInfo b)
        {
            return a.GetParameters().Select(p => p.ParameterType).SequenceEqual(b.GetParameters().Select(p => p.ParameterType));
        }

        internal static void Call(MonoBehaviour mb, string name) { Send(mb, name, null, false); }

        internal static bool Send(MonoBehaviour mb, string name, object arg, bool hasArg)
        {
            object result = Invoke(mb, name, arg, hasArg, out bool found);
            if (result is IEnumerator e && !mb.destroyed && mb.gameObject.activeInHierarchy) Coroutines.Start(mb, e, name);
            return found;
        }

        internal static object Invoke(MonoBehaviour mb, string name, object arg, bool hasArg, out bool found)
        {
            MethodInfo[] methods = Find(mb.GetType(), name);
            found = methods.Length > 0;
            if (!found) return null;
            MethodInfo m = methods.FirstOrDefault(x => x.GetParameters().Length == 1 && hasArg && (arg == null || x.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
                ?? methods.FirstOrDefault(x => x.GetParameters().Length == 0)
                ?? methods[0];
            object[] args = m.GetParameters().Length == 0 ? null : new[] { hasArg ? arg : Default(m.GetParameters()[0].ParameterType) };
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }

        static object Default(Type t) { return t.IsValueType ? Activator.CreateInstance(t) : null; }
    }
}
