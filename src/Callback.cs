namespace MyTool.Tools
{
    /// <summary>
    /// A parameterless hook, such as the one a checkpoint calls on entry.
    /// </summary>
    public delegate void Callback();
}
