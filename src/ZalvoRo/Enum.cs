/*
 * Enumerations for scenes, game and level states, power-ups, grid cells, obstacles and pieces,
 * plus the callback delegates the effect scripts use. Many enums give one value several names or
 * leave gaps, so a cast from int, a default of zero or a ToString call can land on an unexpected
 * name.
 */
namespace ZalvoRo
{
    public enum SenceType
    {
        LevelMap = 0,
        Game,
        Level,
        DailySpinner,
    }

    public enum GamePurchaseState
    {
        None = 0,
        Video,
        Gold,
        Finish,
    }

    public enum GameState
    {
        /// <summary>
        /// None is -1 so that Ready starts at 0; InGame is 1 and later states count up to GameFail
        /// at 8.
        /// </summary>
        None = -1,
        Ready = 0,
        InGame,
        GameComplete,
        GameCompleteElim,
        GameFinish,
        OutOfMoves,
        OutOfTime,
        EndGame,
        GameFail,
        /// <summary>
        /// The first state in which the level is over.
        /// </summary>
        GameOver = GameComplete,
    }

    public enum PropsEffectType
    {
        /// <summary>
        /// Numbering starts at 1, so a zero-initialised field holds no named member; VElim equals
        /// ElimRow (3) and HElim equals ElimColumn (4), and ToString on a shared value may print
        /// either name.
        /// </summary>
        ElimOne = 1,
        AddMoves,
        ElimRow,
        ElimColumn,
        ElimAnyColor,
        TNT,
        SwapChess,
        Add3Moves,
        VElim = ElimRow,
        HElim = ElimColumn,
    }

    public enum LevelStatus
    {
        /// <summary>
        /// Completed and Locked share 0, so a switch cannot tell them apart and a default field
        /// value counts as both.
        /// </summary>
        Completed= 0,
        UnCompleted,
        Underway,
        /// <summary>
        /// A passed level: its button is open and shows its stars.
        /// </summary>
        Locked = Completed,
    }

    public enum GridBorderType
    {
        None = 0,
        /// <summary>
        /// Each side is its own bit, so sides combine with |: Up | Left is 3 and Up | Down is 9,
        /// and a side is tested with a mask.
        /// </summary>
        Up = 1 << 0,
        Left = 1 << 1,
        Right = 1 << 2,
        Down = 1 << 3,
    }
    
    public enum GridFunctionType
    {
        /// <summary>
        /// Values are sparse, so casting an arbitrary int gives an unnamed member rather than an
        /// error.
        /// </summary>
        Normal = 0,
        PectinWell = 18,
        RotateConveyor = 19,
        Conveyor = 24,
        Entrance = 98,
        Exit = 99,
        PortalIn = 101,
        PortalOut = 102
    }

    public enum GridObstacleType
    {
        /// <summary>
        /// Normal, None and Invalid all equal 0, so a zero obstacle reads as any of them.
        /// </summary>
        Normal = 0,
        None = Normal,
        Invalid = Normal,
        Cream = 6,
        DoubleCream = 66,
        TripleCream = 666,
        QuadrupleCream = 6666,
        PentaCream = 66666,
        Fence = 7,
        Pectin = 9,
        TransparentPaper = 10,
        Boss = 17,
        /// <summary>
        /// Same value, 18, as GridFunctionType.PectinWell.
        /// </summary>
        PectinWell = 18,
        FireFly = 22,
        DoubleFireFly = 222,
        TripleFireFly = 2222,
        QuadrupleFireFly = 22222,
        Monster = 231,
        MonsterSplitDouble = 232,
        EmptyPai = 250,
        PaiSlice = 251,
        DoublePaiSlice = 252,
    }

    public enum GateDirection
    {
        U = 0,
        R,
        D,
        L
    }

    
    public enum GridType
    {
        /// <summary>
        /// InvalidFall is -1, below Invalid at 0, and BottomProtect shares its value.
        /// </summary>
        InvalidFall = -1,
        Invalid = 0,
        Normal = 1,
        Ice = 5,
        DoubleIce = 55,
        /// <summary>
        /// A cell without a piece that pieces fall through.
        /// </summary>
        BottomProtect = InvalidFall,
    }

    public enum SecretBoxChangeType
    {
        /// <summary>
        /// Contiguous from 0 to 10, so any index in the range 0 to 10 maps onto a member.
        /// </summary>
        FireFly = 0,
        QuadrupleCream,
        PentaCream,
        NormalChess,
        RowColumnElim,
        TNTElim,
        Universal,
        Cake,
        Fence,
        TripleCream,
        Pectin
    }

    public enum ChessColor
    {
        /// <summary>
        /// Red to Purple run from 1 to 6; NONE and Universal alias Invalid, so 0 stands for all
        /// three.
        /// </summary>
        Invalid = 0,
        Red = 1,
        Yellow,
        Blue,
        Green,
        Orange,
        Purple,
        NONE = Invalid,
        Universal = Invalid,
    }

    public enum ChessEffect
    {
        Normal = 0,
        RowElim = 1,
        ColumnElim,
        TNT,
        Universal
    }

    public enum ChessType
    {
        Invalid = -1,
        Normal = 0,
        /// <summary>
        /// A plain piece, as the refill makes them, that a special drop may turn into its type.
        /// </summary>
        None = Normal,
        /// <summary>
        /// After Cake at 8 the values jump to 11, and Duck to Discolor follow on as 12 to 16.
        /// </summary>
        Cake = 8,
        Gingerbread = 11,
        Duck,
        Football,
        Timer,
        SecretBox,
        Discolor
    }
    
    public enum BossType
    {
        /// <summary>
        /// No member has the value 1.
        /// </summary>
        Normal = 0,
        ThrowCake = 2,
    }

    public enum ChessNeighborType
    {
        /// <summary>
        /// None is -1 and Row starts at 1, so a zero-initialised field is not None but an unnamed
        /// value.
        /// </summary>
        None = -1,
        Row = 1,
        Column,
        All,
        SpecialAll
    }

    public enum GameOverType
    {
        /// <summary>
        /// Numbered separately from GameState, where OutOfMoves is 5, so a cast between the two is
        /// wrong.
        /// </summary>
        OutOfMoves = 0,
        OutOftime,
        NoMoreMatches,
        EndGame,
    }

    public enum PurchaseType
    {
        /// <summary>
        /// Numbering differs from GamePurchaseState, where None is 0, Video 1 and Gold 2, so
        /// converting between them needs a mapping by name, not a cast.
        /// </summary>
        None = -1,
        Gold = 0,
        Video
    }

    /// <summary>
    /// Switch passes true for the first recorded piece and false for the second.
    /// </summary>
    public delegate void SwitchEffect(UnityEngine.Vector3 position, bool hasBeganRecorded);

    public delegate void SwitchOverEffect(UnityEngine.Vector3 firstChessPosition,
        UnityEngine.Vector3 secondChessPosition);

    public delegate void ExchangeToolOnEffect(UnityEngine.Vector3 chessPosition);

    public delegate void Add5StepOverEffect();

    public delegate void CollectionOverEffect(UnityEngine.Vector3 collectPosition);

    public delegate void ExchangeToolOverEffect(UnityEngine.Vector3 chessPosition);

    public delegate void OneLineMatchEffect(UnityEngine.Vector3 chessPosition);

    /// <summary>
    /// TLMatch passes the isRegular flag it was launched with.
    /// </summary>
    public delegate void TLMatchEffect(UnityEngine.Vector3 chessPosition, bool isRegular);
    
    public delegate void FiveMatchOnEffect();

    public delegate void FiveMatchSendOverEffect();

    public delegate void FiveMatchAbsorbOverEffect();

    public delegate void FiveMatchRainbowOverEffect();

    public delegate void PectinPieceOverEffect();

    public delegate void BossGetBeatenOverEffect(UnityEngine.Vector3 chessPosition);

    public delegate void BombTimerHaloOverEffect();

    public delegate void RocketEffect(UnityEngine.Vector3 effectPosition);

    public delegate void HammerEffect();

    public delegate void MonsterPieceOverEffect();

    public delegate void PaiElimOverEffect();

    public delegate void BossThrowCakeOverEffect(UnityEngine.Vector3 chessPosition);

    public delegate void InitStore(System.Collections.Generic.List<Product> resp);

    public delegate void VoidDelegate();

    public delegate void BoolDelegate(bool result);

    public delegate void StringDelegate(string str);

    public delegate void RewardVideoFinishedHandler(string tag);

    public delegate void RewardVideoFailedHandler(string tag);
}
