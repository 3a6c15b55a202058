using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 순환 큐형 콜랙션 정의
/// 입력시 큐 카운터를 검사하여, 최대값을 넘어가면 가장 낮은 인덱스값을 제거시킨다.
/// </summary>
/// <typeparam name="T"></typeparam>
public class CircularQuene<T> : List<T> {
    private int count;

    public CircularQuene(int maxCount) {
        count = maxCount;
    }

    /// <summary>
    /// Caps only when called on this type; a List&lt;T&gt; reference bypasses it.
    /// </summary>
    public void Add(T variable) {
        base.Add(variable);
        if (Count > count) {
            RemoveAt(0);
        }
    }
    public int MaxCount {//최대 인덱스 값을 결정한다.
        get { return count; }
        set { count = value; }
    }

    /// <summary>
    /// Takes the newest item; throws when empty.
    /// </summary>
    public T Pop() {
        T val = this[Count - 1];
        RemoveAt(Count - 1);
        return val;
    }
}
