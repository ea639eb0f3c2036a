using UnityEngine;
using DG.Tweening;

/// <summary>
/// Shuffles by swapping random pairs of cups on a repeating timer until the shuffle count reaches
/// zero, then resets the count for the next round.
/// </summary>
public class CupManager : MonoBehaviour
{
    /// <summary>
    /// The first instance claims the static slot; later instances leave it unchanged.
    /// </summary>
    public static CupManager Instance;
    public Cup[] cups;
    private static readonly Vector3 farLeftPosition = new Vector3(-1f, 0, 0);
    private static readonly Vector3 positionLeft = new Vector3(-0.5f, 0, 0);
    private static readonly Vector3 positionMiddle = new Vector3(0, 0, 0);
    private static readonly Vector3 positionRight = new Vector3(0.5f, 0, 0);
    private static readonly Vector3 farPositionRight = new Vector3(1f, 0, 0);
    public bool isAutoMoveEnd;
    private int a, b;

    private Vector3 aTarget;
    private Vector3 bTarget;
    private LOCATIONS aCurrentLocation;
    private LOCATIONS bCurrentLocations;

    public int numberOfCups = 3;
    public int shufflesNumber = 15;
    public float shufflesSpeed = 0.5f;

    private bool isBusy;
    /// <summary>
    /// These flags make AddCups activate each extra cup and move the camera at most once; nothing
    /// here clears them.
    /// </summary>
    private bool added4thCup = false, added5thCup = false;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        // Initialize the number of shuffles based on difficulty
        shufflesNumber = Difficulty.NUMBER_OF_SHUFFLES;
    }

    private void Start()
    {
        ChangeCupMesh(PurchaseManager.Instance.lastPlayerMesh);
    }

    // Instantly changes the mesh of all cups to the provided mesh
    public void ChangeCupMesh(Mesh mesh)
    {
        // Loop through each cup and update its mesh filter's mesh
        for (int i = 0; i < cups.Length; i++)
        {
            cups[i].cupMeshFilter.mesh = mesh;
        }
    }

    // Method to start the cup movement sequence
    public void Move()
    {
        // Call only when no shuffle is running, because each call starts another repeating
        // invocation.
        Ball.Instance.HideBall();
        isAutoMoveEnd = false;

        // Set the number of cups based on difficulty and add cups if necessary
        numberOfCups = Difficulty.NUMBER_OF_CUPS;
        AddCups(numberOfCups);

        // Set the speed of shuffling based on difficulty
        shufflesSpeed = Difficulty.SHUFFLE_SPEED;

        // Start repeating invocation of MovePointPair with the defined shuffle speed
        InvokeRepeating(nameof(MovePointPair), 1, shufflesSpeed);
    }

    /// <summary>
    /// Only adds cups and never removes them, so a count of 3 or less changes nothing. The 4th cup
    /// goes to x = -1 and the 5th to x = 1, the same x values as the far positions. The cups array
    /// needs at least five entries once the count reaches 5.
    /// </summary>
    public void AddCups(int numberOfCups)
    {
        // Add 4th cup if needed
        if (numberOfCups >= 4 && !added4thCup)
        {
            added4thCup = true;
            CameraMove.Instance.MoveCamera(AddMinusBallDifficulty.ADD_3RD); // Adjust camera to accommodate 4th cup
            cups[3].gameObject.SetActive(true); // Activate 4th cup
            cups[3].transform.DOLocalMoveX(-1f, 0.1f, true); // Animate 4th cup movement
        }

        // Add 5th cup if needed
        if (numberOfCups >= 5 && !added5thCup)
        {
            added5thCup = true;
            CameraMove.Instance.MoveCamera(AddMinusBallDifficulty.ADD_4TH); // Adjust camera to accommodate 5th cup
            cups[4].gameObject.SetActive(true); // Activate 5th cup
            cups[4].transform.DOLocalMoveX(1f, 0.1f, true); // Animate 5th cup movement
        }
    }

    // Method trigger a random pair of cups to move
    private void MovePointPair()
    {
        // To prevent multiple invocation of this method;
        if (isBusy)
            return;

        isBusy = true;

        // Randomly choose points A and B from cups
        a = Random.Range(0, Difficulty.NUMBER_OF_CUPS);
        // Random.Range with ints excludes the upper bound, so indices run from 0 to count - 1.
        b = Random.Range(0, Difficulty.NUMBER_OF_CUPS);

        // Handle the case where A and B are the same
        if (a == b)
            b = (b + 1) % Difficulty.NUMBER_OF_CUPS;

        // Get current and target positions and locations
        aCurrentLocation = cups[a].location;
        bCurrentLocations = cups[b].location;

        switch (bCurrentLocations)
        {
            case LOCATIONS.FAR_LEFT:
                aTarget = farLeftPosition;
                break;
            case LOCATIONS.LEFT:
                aTarget = positionLeft;
                break;
            case LOCATIONS.MIDDLE:
                aTarget = positionMiddle;
                break;
            case LOCATIONS.RIGHT:
                aTarget = positionRight;
                break;
            case LOCATIONS.FAR_RIGHT:
                aTarget = farPositionRight;
                break;
        }

        switch (aCurrentLocation)
        {
            case LOCATIONS.FAR_LEFT:
                bTarget = farLeftPosition;
                break;
            case LOCATIONS.LEFT:
                bTarget = positionLeft;
                break;
            case LOCATIONS.MIDDLE:
                bTarget = positionMiddle;
                break;
            case LOCATIONS.RIGHT:
                bTarget = positionRight;
                break;
            case LOCATIONS.FAR_RIGHT:
                bTarget = farPositionRight;
                break;
        }

        // Move points A and B to their target positions and locations
        cups[a].DoMove(aTarget, bCurrentLocations, 1);
        cups[b].DoMove(bTarget, aCurrentLocation, -1);
        isBusy = false;

        // Decrease the number of shuffles left and call EndMove when counter reach
        // to total defined shuffle number.
        if (--shufflesNumber == 0)
        {
            EndMove();
        }
    }

    // Method to end the cup movement sequence
    private void EndMove()
    {
        // Stop repeating invocation of MovePointPair
        CancelInvoke(nameof(MovePointPair));

        // Mark autoMove as ended
        isAutoMoveEnd = true;

        // Restores the full count so the next Move runs the whole shuffle again.
        ResetToInitialState();

        // Activate the tutorial hand
        if (GlobalData.isInTutorial)
            GamePlay.Instance.tutorialHand.SetActive(true);
    }

    // Method to reset the CupMovements for retrying.
    public void ResetToInitialState()
    {
        // Reset shuffle number to its initial value
        shufflesNumber = Difficulty.NUMBER_OF_SHUFFLES;
    }
}
