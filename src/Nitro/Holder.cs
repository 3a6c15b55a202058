/*
 * Shared delegates and enums: pooled-object states and atlas render mode, plus Nitro types for
 * evaluation results, handler kinds, assignable values writing IL, and variable scopes.
 */
using System;
using UnityEngine;
using Nitro;
using Wrench;

public delegate NitroDomainManager GetSecurityDomain();

public delegate void OnChangeCount(int count);

/// <summary>
/// State of a pooled object: abandoned, prepared for use, or occupied.
/// </summary>
public enum RECYCLE_STATE
{
    ABANDONED,
    PREPARED,
    OCCUPIED
}

public enum RenderMode
{
    Atlas,
    NoAtlas
}


namespace Nitro
{
    public delegate void AotFileEvent(string path);

    public enum AddResult
    {
        /// <summary>
        /// Assume Ok and keep going.
        /// </summary>
        Ok,

        /// <summary>
        /// Force stop evaluation.
        /// </summary>
        Stop
    }

    public enum Handler
    {
        Stop,
        Brackets,
        String,
        Type,
        Operator,
        Number,
        Variable,
        Property
    }

    /// <summary>
    /// Anything assignable writes both its store and its target code into the given NitroIL.
    /// </summary>
    internal interface ISettable
    {
        void OutputSet(NitroIL into);
        void OutputTarget(NitroIL into);
    }

    public enum VariableType
    {
        Local,
        Global,
        Field,
        Parameter,
        Any
    }
}
