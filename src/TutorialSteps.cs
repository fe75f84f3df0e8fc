/*
 * Tutorial steps logged by name; the others are logged as plain numbers, and these fill the gaps
 * between them.
 */
public enum TutorialSteps
{
    finishTutorialGame = 5,
    CollectTutorialPrise = 10,
    finishTutorialRouletteGame = 19
}
