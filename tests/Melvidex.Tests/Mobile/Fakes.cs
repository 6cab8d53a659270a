/*
 * Test doubles for the mobile code. Fake<T> builds an interface proxy whose members answer through
 * handlers set by name, or else return defaults. TestContainer stands in for the app's IContainer
 * behind Xamarin.Forms DependencyService and restores the previous container type on dispose.
 * TestStorage gives StorageService a fresh in-memory SQLite connection. Handlers are matched by
 * member name only, so overloads share one handler and property getters are reached as get_Name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Melvidex.Mobile.Contracts;

namespace Melvidex.Tests.Mobile
{
    /// <summary>An interface stand-in for a test: members answer from On(name, …), otherwise with defaults (completed tasks, empty values).</summary>
    public class Fake<T> : DispatchProxy where T : class
    {
        readonly Dictionary<string, Func<object[], object>> _answers = new Dictionary<string, Func<object[], object>>();

        public static Fake<T> Create()
        {
            // DispatchProxy.Create returns a T that is this Fake<T> instance, so the casts here
            // and in Object hand back the same object.
            return (Fake<T>)(object)DispatchProxy.Create<T, Fake<T>>();
        }

        public T Object => (T)(object)this;

        public Fake<T> On(string member, Func<object[], object> answer)
        {
            _answers[member] = answer;
            return this;
        }

        protected override object Invoke(MethodInfo method, object[] args)
        {
            // Matched by method.Name alone; the handler's result, or the return type's default,
            // goes through Wrap so async members still return tasks.
            return Wrap(method.ReturnType, _answers.TryGetValue(method.Name, out var answer) ? answer(args) : Default(method.ReturnType));
        }

        static object Wrap(Type type, object value)
        {
            // A plain value for a Task<X> member is wrapped with a reflected Task.FromResult; null
            // becomes default(X), so a Task<bool> with no handler completes with false.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>) && !(value is Task))
                return typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(type.GetGenericArguments()[0]).Invoke(null, new[] { value ?? Default(type.GetGenericArguments()[0]) });
            // A Task member with no answer gets a completed task instead of null, so awaiting it
            // does not throw.
            if (type == typeof(Task) && value == null)
                return Task.CompletedTask;
            return value;
        }

        static object Default(Type type)
        {
            if (type == typeof(void))
                return null;
            // Value types get their zero value (0, false, Guid.Empty); reference types get null.
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }
    }

    /// <summary>The app container as the code reaches it (DependencyService.Get&lt;IContainer&gt;()), answering with the instances a test puts in.</summary>
    public class TestContainer : IContainer
    {
        /// <summary>
        /// Static, so every TestContainer that DependencyService creates reads the same map;
        /// entries stay until a test removes them.
        /// </summary>
        public static readonly Dictionary<Type, object> Instances = new Dictionary<Type, object>();

        public T Resolve<T>() where T : class => Instances.TryGetValue(typeof(T), out var o) ? (T)o : null;

        /// <summary>
        /// Named parameters are ignored; the instance is found by type alone.
        /// </summary>
        public T Resolve<T>(List<Tuple<string, object>> parameterNameParameters) where T : class => Resolve<T>();

        public bool TryResolve<T>(out T result) where T : class
        {
            result = Resolve<T>();
            return result != null;
        }

        /// <summary>Makes this the app container until the returned object is disposed, then gives back the one there was.</summary>
        public static IDisposable Use()
        {
            // Only the type is kept, as Register takes types; it is null when no container was
            // registered.
            var previous = Xamarin.Forms.DependencyService.Get<IContainer>()?.GetType();
            Xamarin.Forms.DependencyService.Register<IContainer, TestContainer>();
            return new Restore(previous);
        }

        sealed class Restore : IDisposable
        {
            readonly Type _previous;
            public Restore(Type previous) { _previous = previous; }
            public void Dispose()
            {
                // Nothing is restored when there was no previous container or it was already
                // TestContainer; otherwise the Register with two type arguments is found by
                // reflection and called with the remembered type.
                if (_previous != null && _previous != typeof(TestContainer))
                    typeof(Xamarin.Forms.DependencyService).GetMethods().Single(m => m.Name == "Register" && m.GetGenericArguments().Length == 2)
                        .MakeGenericMethod(typeof(IContainer), _previous).Invoke(null, null);
            }
        }
    }

    /// <summary>Tests that swap the app container run alone.</summary>
    [Xunit.CollectionDefinition("Mobile container", DisableParallelization = true)]
    public class MobileContainerCollection
    {
    }
}

namespace Melvidex.Tests.Mobile
{
    /// <summary>The app's key-value storage (StorageService) over a fresh in-memory SQLite database.</summary>
    public static class TestStorage
    {
        public static Melvidex.Mobile.Services.StorageService New()
        {
            // Each call opens its own :memory: database, so storages never share data; the same
            // connection also serves as the lock object.
            var connection = new SQLite.SQLiteConnection(":memory:");
            return new Melvidex.Mobile.Services.StorageService(Fake<ISQLite>.Create()
                .On("get_Connection", args => connection)
                .On("get_ConnectionLock", args => connection).Object);
        }
    }
}
