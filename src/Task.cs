/*
 * Runs nested enumerators on an explicit stack: Step advances the top one until it yields a
 * non-enumerator value, pushing yielded enumerators and popping finished ones. Call, SetReturnMsg
 * and GetReturnMsg act on _current, the task stepped last, so they only make sense inside a
 * running step.
 */
using System.Collections;
using System.Collections.Generic;

/* 协程任务
 * yield return Task.Call(e): e 在同一帧立即开始, 结束后调用者继续; 其它值等待一帧
 */
public class Task
{
    public static List<Task> running = new List<Task>();    // AppLoader 每帧推进
    static Task _current;

    private Stack<IEnumerator> _stack = new Stack<IEnumerator>();
    private string _return_msg;

    public Task(bool auto_step)
    {
        if (auto_step) {
            running.Add(this);
        }
    }

    // 丢弃正在运行的, 运行 e
    public void Start(IEnumerator e)
    {
        _stack = new Stack<IEnumerator>();
        _stack.Push(e);
    }

    public void Step()
    {
        _current = this;
        while (_stack.Count > 0) {
            Stack<IEnumerator> stack = _stack;
            IEnumerator e = stack.Peek();
            bool more = e.MoveNext();
            // If the enumerator called Start on this task, the new stack replaces the old one and
            // begins in this same loop.
            if (stack != _stack) {
                continue;   // Start() 被调用
            }
            if (!more) {
                stack.Pop();
            } else if (e.Current is IEnumerator) {
                stack.Push((IEnumerator)e.Current);
            } else {
                break;
            }
        }
    }

    public static IEnumerator Call(IEnumerator e)
    {
        _current._return_msg = null;
        return e;
    }

    public static void SetReturnMsg(string msg)
    {
        _current._return_msg = msg;
    }

    public static string GetReturnMsg()
    {
        return _current._return_msg;
    }

    public static void RunSubTask(IEnumerator e)
    {
        // The new task joins Task.running, and because AppLoader.Update iterates a copy, it first
        // steps on a later frame.
        new Task(true).Start(e);
    }
}
