/*
 * Loads every XAML-backed class in the app assembly, found by its static non-public "__Xaml"
 * field, whose value is read as the XAML text. Each class is created without running its own
 * constructor. The nearest parameterless base constructor is then run on it, followed by
 * InitializeComponent. Every Element field named by an x:Name in the XAML must then be filled. The
 * class count is fixed, so adding or removing a XAML file means updating it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xunit;

namespace Melvidex.Tests.Mobile
{
    public class XamlLoadTests
    {
        /// <summary>
        /// Covers public and non-public instance members, since generated fields and
        /// InitializeComponent need not be public.
        /// </summary>
        const BindingFlags Instance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static IEnumerable<Type> XamlClasses =>
            typeof(Melvidex.Mobile.App).Assembly.GetTypes().Where(t => t.GetField("__Xaml", BindingFlags.Static | BindingFlags.NonPublic) != null);

        /// <summary>
        /// MemberData needs object arrays. Passing the full name shows each case under its class
        /// name.
        /// </summary>
        public static IEnumerable<object[]> XamlClassNames => XamlClasses.Select(t => new object[] { t.FullName });

        [Fact]
        public void EveryXamlFileHasItsClass()
        {
            Assert.Equal(53, XamlClasses.Count());
        }

        [Theory]
        [MemberData(nameof(XamlClassNames))]
        public void XamlLoadsIntoItsClass(string className)
        {
            var type = typeof(Melvidex.Mobile.App).Assembly.GetType(className);
            // The page's own constructor wants the app's services; the nearest base constructor without arguments sets up the element.
            var element = RuntimeHelpers.GetUninitializedObject(type);
            // Searches from the direct base type up to object. First throws if no ancestor has a
            // parameterless constructor.
            var baseConstructor = Ancestors(type).Select(t => t.GetConstructor(Instance, Type.EmptyTypes)).First(c => c != null);
            // Invoking the ConstructorInfo on the existing uninitialised object runs that
            // constructor on it.
            baseConstructor.Invoke(element, null);

            type.GetMethod("InitializeComponent", Instance).Invoke(element, null);

            // Only fields of an Element type whose name appears as x:Name in this class's XAML are
            // checked; every other field is ignored.
            foreach (var field in type.GetFields(Instance).Where(f => typeof(Xamarin.Forms.Element).IsAssignableFrom(f.FieldType) && ((string)type.GetField("__Xaml", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Contains("x:Name=\"" + f.Name + "\"")))
                Assert.True(field.GetValue(element) != null, className + "." + field.Name + " was not filled from the XAML");
        }

        static IEnumerable<Type> Ancestors(Type type)
        {
            // Yields each base type in turn, nearest first, ending with object.
            for (var t = type.BaseType; t != null; t = t.BaseType)
                yield return t;
        }
    }
}
