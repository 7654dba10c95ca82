using System;
using UnityEngine;

/// <summary>
/// UnityのDebugクラスを置き換えるデバッグ支援クラスです。
/// 各メソッドは何も行わず、呼び出しはすべて無視されます。
/// </summary>
public static class Debug
{
    /// <summary>
    /// ブレークポイントの要求を無視します。
    /// </summary>
    public static void Break()
    {
    }

    /// <summary>
    /// 指定されたメッセージを無視します。
    /// </summary>
    /// <param name="message">メッセージ</param>
    public static void Log(object message)
    {
    }

    /// <summary>
    /// 指定されたメッセージを無視します。
    /// </summary>
    /// <param name="message">メッセージ</param>
    /// <param name="context">関連付けられたコンテキスト。</param>
    public static void Log(object message, UnityEngine.Object context)
    {
    }

    /// <summary>
    /// 警告メッセージを無視します。
    /// </summary>
    /// <param name="message">警告メッセージ</param>
    public static void LogWarning(object message)
    {
    }

    /// <summary>
    /// エラー メッセージを無視します。
    /// </summary>
    /// <param name="message">エラー メッセージ</param>
    public static void LogError(object message)
    {
    }
}
