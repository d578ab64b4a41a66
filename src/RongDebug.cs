//另一处日志入口，同 PribetraDebug
public class RongDebug : PribetraDebug { }
