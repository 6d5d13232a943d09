using System;
using System.Collections.Generic;

/// <summary>
/// 优先级队列，Priority没有包括在T这个参数内
/// 
/// E Dequeue()方法：
///     优先级从小到大弹出元素。
/// E Dequeue(E specificValue)方法：
///     弹出队列中的第一个等于参数指定值的元素。
/// E Item(index)：方法
///     根据下标读取值，以优先级排序，而不是队列中的下标。不做删除
/// void Reinsert(E specificValue, int priority)方法：
///     调用Dequeue(specificValue)。改变优先级并重新入队。
/// Keypair GetKey(index)：方法
///     返回优先级以及添加序号SerialNumber
/// 
/// finlish：实现一些逻辑，查找特定值优先级O(n)。将所有含有相同优先级的值并列，并实现先进先出。
/// </summary>
class PriorityQueue<T>
{
    /// <summary>
    ///	队列成员
    /// </summary>
    private SortedList<Pair<int>, T> _list;
    /// <summary>
    /// 添加序列号
    /// </summary>
    int serialNumber;

    /// <summary>
    /// 构造，初始化
    /// </summary>
    public PriorityQueue()
    {
        // Serial numbers start at 1 and grow by one per Enqueue. Items with equal priority
        // therefore come out in insertion order.
        serialNumber = 1;

        // Keys are ordered by priority ascending, then by serial. Since serials differ, two items
        // with the same priority never collide as keys.
        this._list = new SortedList<Pair<int>, T>(new PairComparer<int>());
    }

    /// <summary>
    /// 析构，清除所有元素
    /// </summary>
    ~PriorityQueue()
    {
        Clear();
    }

    /// <summary>
    /// 入队
    /// </summary>
    /// <param name="item">入队的元素</param>
    /// <param name="priority">入队元素的优先级</param>
    public void Enqueue(T item, int priority)
    {
        // Lower priority values dequeue first. Enqueue(a,5), Enqueue(b,2), Enqueue(c,2) dequeues
        // b, c, a.
        _list.Add(new Pair<int>(priority, serialNumber), item);
        ++serialNumber;
    }

    /// <summary>
    /// 出队
    /// </summary>
    /// <returns>出队的元素</returns>
    public T Dequeue()
    {
        // An empty queue yields default(T), which cannot be told apart from a stored default
        // value.
        if (_list.Count == 0)
        {
            return default(T);
        }
        T dequeueItem = _list[_list.Keys[0]];
        _list.RemoveAt(0);

        return dequeueItem;
    }

    public T Dequeue(T specificValue)
    {
        // Finds the first match in sorted order using default equality. A missing value gives -1
        // and returns default(T).
        int index = _list.IndexOfValue(specificValue);

        if (index >= _list.Count || index < 0)
        {
            return default(T);
        }

        T dequeueItem = _list.Values[index];
        _list.RemoveAt(index);

        return dequeueItem;
    }

    /// <summary>
    /// 取队列顶元素
    /// </summary>
    public T Front
    {
        get
        {
            try
            {
                if (_list.Count == 0)
                {
                    return default(T);
                }
                return _list[_list.Keys[0]];
            }
            catch
            { 
            }
            return default(T);
        }
    }

    /// <summary>
    /// 通过制定的索引在优先级队列中提取元素，不做删除
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public T Item(int index)
    {
        if (index >= _list.Count || index < 0)
        {
            return default(T);
        }
        // Index is the position in priority order, not the insertion position.
        T readItem = _list.Values[index];

        return readItem;
    }

    public void Reinsert(T specificValue, int priority)
    {
        int index = _list.IndexOfValue(specificValue);

        if (index >= _list.Count || index < 0)
        {
            return;
        }

        T Item = _list.Values[index];
        _list.RemoveAt(index);
        // The item gets a new serial, so it goes behind existing items of the same priority.
        Enqueue(Item, priority);
    }

    public Pair<int> GetKey(int index)
    {
        if (index >= _list.Count || index < 0)
        {
            return null;
        }
        Pair<int> priority = _list.Keys[index];
        return priority;
    }

    /// <summary>
    /// 队列的元素总个数
    /// </summary>
    public int Count
    {
        get
        {
            return _list.Count;
        }
    }

    /// <summary>
    /// 清空队列
    /// </summary>
    public void Clear()
    {
        if (this._list != null)
        {
            this._list.Clear();
        }
    }
}

/// <summary>
/// Pair对象，用来存放若干对象用
/// </summary>
/// <typeparam name="T">模板通用类型</typeparam>
public class Pair<T>
{
    /// <summary>
    /// 构造
    /// </summary>
    /// <param name="first">第一成员</param>
    /// <param name="second">第二成员</param>
    public Pair(T first, T second)
    {
        this.First = first;
        this.Second = second;
    }

    /// <summary>
    /// 第一成员
    /// </summary>
    public T First
    { get; set; }

    /// <summary>
    /// 第二成员
    /// </summary>
    public T Second
    { get; private set; }

    /// <summary>
    /// 返回Pair的哈希码
    /// </summary>
    /// <returns>返回两个成员的哈希码异或结果</returns>
    public override int GetHashCode()
    {
        // XOR makes (1,2) and (2,1) hash alike. The SortedList orders by the comparer, not by this
        // hash.
        return First.GetHashCode() ^ Second.GetHashCode();
    }

    /// <summary>
    /// 用户派生类中重写该方法，让用户指定自己的比较规则
    /// </summary>
    /// <param name="other">比较的对象</param>
    /// <returns>比较的结果是否相等</returns>
    public override bool Equals(object other)
    {
        Pair<T> pair = other as Pair<T>;
        if (pair == null)
        {
            return false;
        }
        return this.First.Equals(pair.First) && this.Second.Equals(pair.Second);
    }
}

/// <summary>
/// Pair类对象的比较器，其中T必须是可以比较的
/// </summary>
/// <typeparam name="T">可以比较的类型</typeparam>
class PairComparer<T> : IComparer<Pair<T>>
    where T : IComparable
{
    /// <summary>
    /// 构造
    /// </summary>
    public PairComparer()
    { }

    /// <summary>
    /// 比较器实现
    /// </summary>
    /// <param name="x">比较的第一个值</param>
    /// <param name="y">比较的第二个值</param>
    /// <returns>返回比较的结果：小于0表示x小于y；0表示x等于y；大于0表示x大于y</returns>
    public int Compare(Pair<T> x, Pair<T> y)
    {
        if (x.First.CompareTo(y.First) < 0)
        {
            return -1;
        }
        else if (x.First.CompareTo(y.First) > 0)
        {
            return 1;
        }

        // Only when First values tie does Second decide the order.
        return x.Second.CompareTo(y.Second);
    }
}
