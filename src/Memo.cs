/*
 * Caches a value built lazily by a supplied function. The two-parameter form passes a stored host
 * to that function on each build. Clear drops the cached flag so the next GetValue builds again.
 */
using System;
using UnityEngine;

public struct Memo<T>
{
    private T value;
    private bool hasValue;
    private Func<T> constructor;

    public Memo(Func<T> constructor)
    {
        this.value = default;
        this.hasValue = false;
        this.constructor = constructor;
    }

    public T GetValue()
    {
        if (hasValue)
        {
            return value;
        }

        // The value is built on first use and after each Clear. A default-constructed Memo has a
        // null constructor here.
        value = constructor();
        hasValue = true;
        return value;
    }

    public void Clear()
    {
        hasValue = false;
    }

    public static implicit operator T(Memo<T> memo)
    {
        return memo.GetValue();
    }
}

public struct Memo<C, T>
{
    private T value;
    private bool hasValue;
    private C host;
    private Func<C, T> constructor;

    public Memo(C host, Func<C, T> constructor)
    {
        this.value = default;
        this.hasValue = false;
        this.host = host;
        this.constructor = constructor;
    }

    public T GetValue()
    {
        if (hasValue)
        {
            return value;
        }

        value = constructor(host);
        hasValue = true;
        return value;
    }

    public void Clear()
    {
        hasValue = false;
    }

    public static implicit operator T(Memo<C, T> memo)
    {
        return memo.GetValue();
    }
}
