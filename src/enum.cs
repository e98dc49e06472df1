//道路上的车，一共有五条路
public enum CarLane
{
    one,
    two,
    three,
    four,
    five,
}

public enum MoveType
{
    straight,
    left,
    right,
}

//玩家赛车所在的路程
public enum PlayerLane
{
    /// <summary>
    /// Same order as CarLane, so casting between the two keeps the lane number.
    /// </summary>
    one,
    two,
    three,
    four,
    five,
}


public enum TypeCar
{
    setPart,
    individual,
}
