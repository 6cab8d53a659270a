/*
 * Dependency-resolution contract: resolve a type, optionally with constructor parameters given as
 * name-value tuples, or try to resolve it and report success as a bool.
 */
using System;
using System.Collections.Generic;

namespace Melvidex.Mobile.Contracts
{
	public interface IContainer
	{
		T Resolve<T>() where T : class;
		T Resolve<T>(List<Tuple<string, object>> parameterNameParameters) where T : class;

		bool TryResolve<T>(out T result) where T : class;
	}
}
