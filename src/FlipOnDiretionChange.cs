using UnityEngine;
using DG.Tweening;

//to attach it to the object to ensure it doesn't get disabled along with rotationcontainer, to get right behavior during editor
public class FlipOnDiretionChange : MonoBehaviour
{
    int direciton;
	float prevX;
    Sequence flipSeq;
    public GameObject rotationContainer;

    [Header("Rotation, 0 or 180, when going X positive")]
    public float rotationWhenGoingXPositive;
    float rotationWhenGoingXNegative;

    void Awake()
    {
        rotationWhenGoingXNegative =  rotationWhenGoingXPositive == 0 ? 180 : 0;
		prevX = transform.position.x;
    }
    // Update is called once per frame
    void Update()
    {
        float deltaX = transform.position.x - prevX;
        int movingLeftRight = deltaX == 0f ? 0 : (int)Mathf.Sign(deltaX);
        if(movingLeftRight != 0)
        {
            bool goRight = movingLeftRight > 0 ? true : false;

            float targetRotation = goRight ? rotationWhenGoingXPositive : rotationWhenGoingXNegative;
            setRotation(targetRotation);
        }
        prevX = transform.position.x;
    }

    void setRotation(float newYRotation)
    {
        Vector3 newEuler = rotationContainer.transform.localRotation.eulerAngles;
        Vector3 targetRotation = new Vector3(newEuler.x, newYRotation, newEuler.z);

        rotationContainer.transform.localRotation = Quaternion.Euler(targetRotation); 
    }
}
