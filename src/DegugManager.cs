using UnityEngine;

/// <summary>
/// Holds tuning values for track generation and player speed, each paired with a UIInput for entry
/// on a debug screen.
/// </summary>
public class DegugManager : MonoBehaviour
{
    /// <summary>
    /// Bounds for the sideways shift of the track; min and max are kept as a pair.
    /// </summary>
    [SerializeField] private UIInput _shiftXSideMinInput;
    [SerializeField] private UIInput _shiftXSideMaxInput;

    /// <summary>
    /// Multiplier for the lower side-shift bound, with the ceiling it may grow to.
    /// </summary>
    [SerializeField] private UIInput _multipleShiftXSideFactorForMinInput;
    [SerializeField] private UIInput _multipleShiftXSideFactorForMinMaxInput;

    /// <summary>
    /// Multiplier for the upper side-shift bound, with the ceiling it may grow to.
    /// </summary>
    [SerializeField] private UIInput _multipleShiftXSideFactorForMaxInput;
    [SerializeField] private UIInput _multipleShiftXSideFactorForMaxMaxInput;

    /// <summary>
    /// Number of steps between increases of the side-shift multipliers.
    /// </summary>
    [SerializeField] private UIInput _multipleShiftXSideFactorIncreaseEveryStepInput;

    /// <summary>
    /// Bounds on how many track segments pass before the next transition.
    /// </summary>
    [SerializeField] private UIInput _amountPointsInSectionMinInput;
    [SerializeField] private UIInput _amountPointsInSectionMaxInput;

    /// <summary>
    /// Bounds on the track's X offset per segment.
    /// </summary>
    [SerializeField] private UIInput _shiftXPosMinInput;
    [SerializeField] private UIInput _shiftXPosMaxInput;

    /// <summary>
    /// Multiplier for the lower X offset bound, with its ceiling.
    /// </summary>
    [SerializeField] private UIInput _multipleFactorForMinInput;
    [SerializeField] private UIInput _multipleFactorForMinMaxInput;

    /// <summary>
    /// Multiplier for the upper X offset bound, with its ceiling.
    /// </summary>
    [SerializeField] private UIInput _multipleFactorForMaxInput;
    [SerializeField] private UIInput _multipleFactorForMaxMaxInput;

    /// <summary>
    /// Number of steps between increases of the X offset multipliers.
    /// </summary>
    [SerializeField] private UIInput _multipleFactorIncreaseEveryStepInput;

    /// <summary>
    /// Bounds on the Z distance of one track segment.
    /// </summary>
    [SerializeField] private UIInput _shiftZPosMinInput;
    [SerializeField] private UIInput _shiftZPosMaxInput;

    /// <summary>
    /// Normalises player speed against position along the track.
    /// </summary>
    [SerializeField] private UIInput _pointsSpeedFactorInput;

    /// <summary>
    /// Speed settings: start value, cap, increment per speed-up, and the step counts that schedule
    /// speed-ups.
    /// </summary>
    [SerializeField] private UIInput _startingSpeedInput;
    [SerializeField] private UIInput _maxSpeedInput;
    [SerializeField] private UIInput _increaseSpeedInput;
    [SerializeField] private UIInput _startingStepsToSpeedUpInput;
    [SerializeField] private UIInput _amountStepsToSpeedUpInput;

    /// <summary>
    /// Bounds on how many points are placed before any shift begins.
    /// </summary>
    private int _amountFirstCleanPointsMin = 10;
    private int _amountFirstCleanPointsMax = 15;

    /// <summary>
    /// Defaults start the side shift between half a unit and one unit.
    /// </summary>
    private float _shiftXSideMin = 0.5f;
    private float _shiftXSideMax = 1f;

    /// <summary>
    /// Both multipliers start at 0.02 and may grow to 0.5 each.
    /// </summary>
    private float _multipleShiftXSideFactorForMin = 0.02f;
    private float _multipleShiftXSideFactorForMinMax = 0.5f;
    private float _multipleShiftXSideFactorForMax = 0.02f;
    private float _multipleShiftXSideFactorForMaxMax = 0.5f;
    /// <summary>
    /// With the default of 3, the multipliers grow every third step.
    /// </summary>
    private int _multipleShiftXSideFactorIncreaseEveryStep = 3;

    private int _amountPointsInSectionMin = 5;      // Определяет минимальное количество сегментов карты до наступления следующего перехода.       DEFAULT 5;
    private int _amountPointsInSectionMax = 10;      // Определяет максимальне количество сегментов карты до наступления следующего перехода.      DEFAULT 10;

    private float _shiftXPosMin = 0.1f;     // Определяет минимальное значения смещения трасы по Х.             DEFAULT 0.1
    private float _shiftXPosMax = 0.5f;     // Определяет максимальние значения смещения трасы по Х.            DEFAULT 0.5

    private float _multipleFactorForMin = 0.05f;     // Значение умножения вектора смещения по Х.               DEFAULT 0.05
    private float _multipleFactorForMinMax = 0.5f;     // Значение умножения вектора смещения по Х.               DEFAULT 0.5
    private float _multipleFactorForMax = 0.05f;     // Значение умножения вектора смещения по Х.               DEFAULT 0.05
    private float _multipleFactorForMaxMax = 0.5f;     // Значение умножения вектора смещения по Х.               DEFAULT 0.5
    private int _multipleFactorIncreaseEveryStep = 3;


    private float _shiftZPosMin = 10f;     // Определяет минимальную дистанцию для вывода одного сегмента трассы.      DEFAULT 10
    private float _shiftZPosMax = 10f;     // Определяет максимальную дистанцию для вывода одного сегмента трассы.     DEFAULT 10

    private float _pointsSpeedFactor = 10f;    // Значение нормализации скорости игрока с положением на дистанции.
    
    /// <summary>
    /// By default speed starts at 20 and is capped at 40, growing by 0.15 each time.
    /// </summary>
    private float _startingSpeed = 20f;
    private float _maxSpeed = 40f;
    private float _increaseSpeed = 0.15f;
    private int _startingStepsToSpeedUp = 5;
    private int _amountStepsToSpeedUp = 5;
    
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
