using UnityEngine.Events;
using UnityEngine;

public class InputManager : MonoBehaviour
{
    public enum MoveType { None, Dash, Jump, DoubleJump, ChangeDirection, Drop }


    public MoveMadeEvent moveMade { get; private set; }


    public bool SwipeUp { get; private set; }

    public bool SwipeDown { get; private set; }

    public bool SwipeLeft { get; private set; }

    public bool SwipeRight { get; private set; }

    public bool DashLeft { get; private set; }

    public bool DashRight { get; private set; }

    public bool Tap { get; private set; }

    bool _noTouchIsdetected = true;

    private Touch _currentTouch;
    private Vector2 _startTouchPosition;
    private float _startTimeOfTouch;

    private float _swipeCriterion = 1;

    public bool _actionOfTouchIsDone = false;

    InputHandler _inputHandler;
    public float swipeMultiplayer = 1;

    PlayerMovementController_01 _player_01Component;

    bool _levelStarted;


    LineRenderer lineRendere;


    void Awake()
    {
        if (GameObject.Find("Analytics Manager"))
        {
            swipeMultiplayer = GameObject.Find("Analytics Manager").GetComponent<AnalyticsManager>().SwipeMulti;

        }
        lineRendere = GetComponent<LineRenderer>();
    }

    void Start()
    {
        _player_01Component = GetComponent<PlayerMovementController_01>();
        _inputHandler = GetComponent<InputHandler>();
        moveMade = new MoveMadeEvent();

        _currentTouch = new Touch();
        _currentTouch.fingerId = 100;
        startTime = Time.time;
        jump = false;
        changeDirection = false;
        Double = false;
        Break = false;
    }

    public float startTime;

    void Update()
    {
        Tap = false;
        if (_player_01Component.enabled && !_levelStarted)
        {
            _levelStarted = true;
        }
        if (_levelStarted)
        {
            SwipeUp = SwipeDown = SwipeLeft = SwipeRight = DashLeft = DashRight = false;
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                SwipeRight = true;
                DashRight = true;
                changeDirection = true;
            }
            else if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                SwipeLeft = true;
                DashLeft = true;
            }

            if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W))
            {
                SwipeUp = true;
                jump = true;
                if (changeDirection)
                {
                    Double = true;
                }
            }

            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                SwipeDown = true;
            }


            if (Input.GetKeyDown(KeyCode.G))
            {
                if (GetComponent<CharacterController2D_01>().State.NormalizedHorizontalSpeed == 0)
                {
                    GetComponent<CharacterController2D_01>().State.SetNormalizedHorizontalSpeed(1f);
                    GetComponent<PlayerMovementController_01>().Gravity = -30;
                    GetComponent<PlayerMovementController_01>().GravityInJump = -18;
                }

            }


            if (Input.GetKeyDown(KeyCode.T))
            {
                Tap = true;
            }

            if (_inputHandler.HandleInput())
            {
                moveMade.Invoke(_inputHandler._controller.LastMove);
            }
           
#if (UNITY_IOS || UNITY_ANDROID)
            if (Input.touchCount > 0 && _noTouchIsdetected)
            {
                CheckIfAnotherTouchStarted(Input.touches);


            }




            if (Input.touchCount > 0)
            {
                var allTouches = Input.touches;

                if (allTouches[0].phase == TouchPhase.Stationary)
                {
                    Tap = true;

                }
                for (int i = 0; i < allTouches.Length; i++)
                {

                    if (allTouches[i].fingerId == _currentTouch.fingerId && !_noTouchIsdetected)
                    {

                        var deltaTime = Time.unscaledTime - _startTimeOfTouch;
                        float SwipeSpd = Mathf.Sqrt(Vector2.SqrMagnitude(allTouches[i].position - _startTouchPosition) / deltaTime);
                        const float largetSquareLenght = 7142.857f;

                        float shortestTim = 0.71428573f;

                        float shortestLen = 142.85715f;

                        switch (allTouches[i].phase)
                        {
                                    

                            case TouchPhase.Moved:
                                if (deltaTime >= shortestTim / (SwipeSpd / largetSquareLenght) || Vector2.SqrMagnitude(allTouches[i].position - _startTouchPosition) > shortestLen / (SwipeSpd / largetSquareLenght))
                                {
                                    if (_actionOfTouchIsDone == false)
                                    {
                                        ActionIdentification(allTouches[i], deltaTime, "not ended" + " + deltaTime" + deltaTime.ToString("0.00") + " T.l: "  + (shortestTim / (SwipeSpd / largetSquareLenght)).ToString("0.00") + "deltaPosi : " + Vector2.SqrMagnitude(allTouches[i].position - _startTouchPosition).ToString("0.00") + "P.L :" + (shortestLen / (SwipeSpd / largetSquareLenght)).ToString("0.00"));
                                        _actionOfTouchIsDone = _inputHandler.HandleInput();
                                        if (_actionOfTouchIsDone)
                                        {

                                            moveMade.Invoke(_inputHandler._controller.LastMove);
                                        }
                                    }
                                    
                                   
                                }
                                break;
                            case TouchPhase.Ended:
                                if (_actionOfTouchIsDone)
                                {
                                    TestOfActionIdentification(allTouches[i], " ended and done" + " + deltaTime" + deltaTime.ToString("0.00") + " T.l: "  + (shortestTim / (SwipeSpd / largetSquareLenght)).ToString("0.00") + "deltaPosi : " + Vector2.SqrMagnitude(allTouches[i].position - _startTouchPosition).ToString("0.00") + "P.L :" + (shortestLen / (SwipeSpd / largetSquareLenght)).ToString("0.00"));
                                }
                                else
                                {
                                    ActionIdentification(allTouches[i], deltaTime, " ended");
                                    if (_inputHandler.HandleInput())
                                    {

                                        moveMade.Invoke(_inputHandler._controller.LastMove);
                                    }
                                }
                                _actionOfTouchIsDone = false;
                                _noTouchIsdetected = true;
                                CheckIfAnotherTouchStarted(allTouches);
                                break;
                            case TouchPhase.Canceled:
                                if (_actionOfTouchIsDone)
                                {
                                    TestOfActionIdentification(allTouches[i], " canceled");
                                }
                                else
                                {
                                    ActionIdentification(allTouches[i], deltaTime, " ended");
                                    Debug.Log("moved" + deltaTime);
                                    if (_inputHandler.HandleInput())
                                    {

                                        moveMade.Invoke(_inputHandler._controller.LastMove);
                                    }
                                }
                                _actionOfTouchIsDone = false;
                                _noTouchIsdetected = true;
                                CheckIfAnotherTouchStarted(allTouches);
                                break;
                        }
                    }
                }
            }
#endif

        }
    }


    public void CheckIfAnotherTouchStarted(Touch[] allTouches)
    {
        for (int i = 0; i < allTouches.Length; ++i)
        {
            if (allTouches[i].phase == TouchPhase.Began)
            {

                _startTouchPosition = allTouches[i].position;
                _startTimeOfTouch = Time.unscaledTime;
                _currentTouch = allTouches[i];
                _noTouchIsdetected = false;

                break;

            }
        }
    }



    public bool ActionIdentification(Touch touch, float deltaTime, string endedOrNot)
    {
        float diffX = touch.position.x - _startTouchPosition.x;
        float diffY = touch.position.y - _startTouchPosition.y;

        float thresholdHor = 1;
        float thresholdVer = 1;


        if (diffY > thresholdHor && diffY > Mathf.Abs(diffX))
        {
            SwipeUp = true;
            return true;
        }
        else if (diffY < -thresholdHor && diffY < -Mathf.Abs(diffX) * _swipeCriterion)
        {
            SwipeDown = true;
            return true;
        }

        else if ((diffX > thresholdVer && Mathf.Abs(diffY) <= diffX && diffY >= 0) || (diffX > thresholdVer && Mathf.Abs(diffY) / _swipeCriterion <= diffX && diffY < 0))
        {
            if (Mathf.Abs(diffX) / deltaTime < 0.07f * Screen.dpi * swipeMultiplayer / 0.02f)
            {
                SwipeRight = true;
                if (lineRendere)
                {
                    lineRendere.positionCount = 2;
                    lineRendere.SetPosition(0, Camera.main.ScreenToWorldPoint(_startTouchPosition) + Vector3.forward * 20);
                    lineRendere.SetPosition(1, Camera.main.ScreenToWorldPoint(touch.position) + Vector3.forward * 20);
                }
            }
            else
            {
                DashRight = true;
                if (lineRendere)
                {
                    lineRendere.positionCount = 2;
                    lineRendere.SetPosition(0, Camera.main.ScreenToWorldPoint(_startTouchPosition) + Vector3.forward * 20);
                    lineRendere.SetPosition(1, Camera.main.ScreenToWorldPoint(touch.position) + Vector3.forward * 20);
                }
            }
            return true;

        }
        else if ((diffX < -thresholdVer && Mathf.Abs(diffY) <= -diffX && diffY >= 0) || (diffX < -thresholdVer && Mathf.Abs(diffY) / _swipeCriterion <= -diffX && diffY < 0))
        {
            if (Mathf.Abs(diffX) / deltaTime < 0.07f * Screen.dpi * swipeMultiplayer / 0.02f)
            {
                SwipeLeft = true;
                if (lineRendere)
                {
                    lineRendere.positionCount = 2;
                    lineRendere.SetPosition(0, Camera.main.ScreenToWorldPoint(_startTouchPosition) + Vector3.forward * 20);
                    lineRendere.SetPosition(1, Camera.main.ScreenToWorldPoint(touch.position) + Vector3.forward * 20);
                }
            }
            else
            {
                DashLeft = true;
                if (lineRendere)
                {
                    lineRendere.positionCount = 2;
                    lineRendere.SetPosition(0, Camera.main.ScreenToWorldPoint(_startTouchPosition) + Vector3.forward * 20);
                    lineRendere.SetPosition(1, Camera.main.ScreenToWorldPoint(touch.position) + Vector3.forward * 20);
                }
            }
            return true;

        }

        return false;

    }







    public bool TestOfActionIdentification(Touch touch, string endedOrNot)
    {
        float diffX = touch.position.x - _startTouchPosition.x;
        float diffY = touch.position.y - _startTouchPosition.y;

        float thresholdHor = 1;
        float thresholdVer = 1;


        if (diffY > thresholdHor && diffY > Mathf.Abs(diffX))
        {
            return true;
        }
        else if (diffY < -thresholdHor && diffY < -Mathf.Abs(diffX) * _swipeCriterion)
        {
            return true;
        }

        else if ((diffX > thresholdVer && Mathf.Abs(diffY) <= diffX && diffY >= 0) || (diffX > thresholdVer && Mathf.Abs(diffY) / _swipeCriterion <= diffX && diffY < 0))
        {
            return true;

        }
        else if ((diffX < -thresholdVer && Mathf.Abs(diffY) <= -diffX && diffY >= 0) || (diffX < -thresholdVer && Mathf.Abs(diffY) / _swipeCriterion <= -diffX && diffY < 0))
        {
            return true;

        }

        return false;
    }

    public void SensitivityIncrease()
    {
        GameObject.FindGameObjectWithTag("Player").GetComponent<InputManager>().swipeMultiplayer += 0.05f;

        GameObject.Find("Analytics Manager").GetComponent<AnalyticsManager>().SwipeMulti = GameObject.FindGameObjectWithTag("Player").GetComponent<InputManager>().swipeMultiplayer;

    }

    public void SensitivityDecrease()
    {
        GameObject.FindGameObjectWithTag("Player").GetComponent<InputManager>().swipeMultiplayer -= 0.05f;

        GameObject.Find("Analytics Manager").GetComponent<AnalyticsManager>().SwipeMulti = GameObject.FindGameObjectWithTag("Player").GetComponent<InputManager>().swipeMultiplayer;

    }

    public void UpdateTouchInfoAfterReload()
    {
        _noTouchIsdetected = true;

    }


    public bool jump;
    public bool changeDirection;
    public bool Double;
    public bool Break;
}
