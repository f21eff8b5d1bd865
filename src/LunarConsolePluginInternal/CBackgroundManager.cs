/*
 * Declares the callback contracts of the console registry: delegates that accept or reject an
 * action, a type or a method, an interface told of each action registered or removed and each
 * variable registered or updated, and an enum of argument kinds for persistent listeners.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace LunarConsolePluginInternal
{
    internal delegate bool CActionFilter(CAction action);
    #region REGISTRY

    public delegate bool ReflectionTypeFilter(Type type);
    public delegate bool ListMethodsFilter(MethodInfo method);

    /// <summary>
    /// Provides interface for receiving notification about registry changes
    /// </summary>
    public interface ICRegistryDelegate
    {
        void OnActionRegistered(CRegistry registry, CAction action);
        void OnActionUnregistered(CRegistry registry, CAction action);
        void OnVariableRegistered(CRegistry registry, LunarConsolePlugin.CVar cvar);
        void OnVariableUpdated(CRegistry registry, LunarConsolePlugin.CVar cvar);
    }

    #endregion // REGISTRY

    #region Persistent Call
    /// <summary>
    /// Every member has an explicit value, so reordering the members keeps each name tied to the
    /// same number.
    /// </summary>
    public enum LunarPersistentListenerMode
    {
        Void = 0,
        Bool = 1,
        Int = 2,
        Float = 3,
        String = 4,
        Object = 5
    }

    #endregion // Persistent Call
}
