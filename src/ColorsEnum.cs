/// <summary>
/// The colours a ColoredForm part can have; (int) of a value indexes ColorizeByNumbers' colour circles.
/// </summary>
public enum ColorsEnum {
    RED = 0,
    YELLOW = 1,
    GREEN = 2,
    BLUE = 3,
}
