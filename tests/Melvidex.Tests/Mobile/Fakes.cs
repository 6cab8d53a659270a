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
            if (_answers.TryGetValue(method.Name, out var answer))
                return Wrap(method.ReturnType, answer(args));
            return Wrap(method.ReturnType, Default(method.ReturnType));
        }

        static object Wrap(Type type, object value)
        {
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>) && !(value is Task))
                return typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(type.GetGenericArguments()[0]).Invoke(null, new[] { value ?? Default(type.GetGenericArguments()[0]) });
            if (type == typeof(Task) && value == null)
                return Task.CompletedTask;
            return value;
        }

        static object Default(Type type)
        {
            if (type == typeof(void))
                return null;
            if (type == typeof(string))
                return null;
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }
    }

    /// <summary>The app container as the code reaches it (DependencyService.Get&lt;IContainer&gt;()), answering with the instances a test puts in.</summary>
    public class TestContainer : IContainer
    {
        public static readonly Dictionary<Type, object> Instances = new Dictionary<Type, object>();

        public T Resolve<T>() where T : class => Instances.TryGetValue(typeof(T), out var o) ? (T)o : null;

        public T Resolve<T>(List<Tuple<string, object>> parameterNameParameters) where T : class => Resolve<T>();

        public bool TryResolve<T>(out T result) where T : class
        {
            result = Resolve<T>();
            return result != null;
        }

        public static void Use()
        {
            Xamarin.Forms.DependencyService.Register<IContainer, TestContainer>();
        }
    }
}

namespace Melvidex.Tests.Mobile
{
    /// <summary>The app's key-value storage (StorageService) over a fresh in-memory SQLite database.</summary>
    public static class TestStorage
    {
        public static Melvidex.Mobile.Services.StorageService New()
        {
            var connection = new SQLite.SQLiteConnection(":memory:");
            return new Melvidex.Mobile.Services.StorageService(Fake<ISQLite>.Create()
                .On("get_Connection", args => connection)
                .On("get_ConnectionLock", args => connection).Object);
        }
    }
}
