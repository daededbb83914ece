/*
 * Chooses one of several sky gradients from the local time and the day's sunrise and sunset, then
 * applies it to a mesh gradient, the background camera colour and the building and ground colours.
 * Sun times come from External calls once and are kept in a static SunInfo shared by all
 * instances. Without them the mesh keeps entry 3 and the colour getters fall back to entry 4. Day
 * and night are each split into bands sized by each entry's slice count, and the band holding the
 * current minute picks the entry. The choice is redone in Start and on each resume, which then
 * raises Unpaused.
 */
using UnityEngine;
using System;

public class PrintSunsetInformation : MonoBehaviour
{
    private const int MINUTES_IN_DAY = 1440;
    
    public MeshGradient meshGradient;
    
    public Camera backgroundCamera;

    public bool overwriteRealTime;
    
    public int minutes;

    [Serializable]
    public class SunGradientInfo
    {
        public Gradient gradient;
        public Color averageColor = Color.white;
        public Color buildingColor = Color.white;
        public Color groundColor = Color.black;
        /// <summary>
        /// Band width as a share of 24 in getGradientIndex: 2 slices over a 720-minute day gives 60
        /// minutes.
        /// </summary>
        public float slicesOutOf48;
    }

    public class SunInfo
    {
        public int sunriseHour;
        public int sunriseMinute;
        public int sunsetHour;
        public int sunsetMinute;

        public int gradientIndex;
    }
    
    public SunGradientInfo[] sunGradients;

    /// <summary>
    /// Null until location access succeeds; while null, getGradientInformation changes nothing.
    /// </summary>
    public static SunInfo sunInfoInstance;

    public delegate void UnpausedEvent();
    public event UnpausedEvent Unpaused;

    private Color _currentGroundColor = new Color(0.24705882f, 0.22352941f, 0.21568628f, 1);
    public Color currentGroundColor
    {
        get
        {
            // The first get recomputes the gradient and takes the ground colour of the chosen
            // entry. Later gets return the cached or last set value.
            if (!_groundColorAccessed)
            {
                getGradientInformation();
                _currentGroundColor = sunGradients[_indexToUse].groundColor;
                _groundColorAccessed = true;
            }

            return _currentGroundColor;
        }
        set
        {
            _currentGroundColor = value;
        }
    }
    
    private Color _currentBuildingColor = new Color(0.1764706f, 0.45882353f, 0.6666667f, 1);
    public Color currentBuildingColor
    {
        get
        {
            if (!_buildingColorAccessed)
            {
                getGradientInformation();
                _currentBuildingColor = sunGradients[_indexToUse].buildingColor;
                _buildingColorAccessed = true;
            }

            return _currentBuildingColor;
        }
        set
        {
            _currentBuildingColor = value;
        }
    }

    private bool _groundColorAccessed = false;
    private bool _buildingColorAccessed = false;

    public int hour24 = 12;
    private int _indexToUse = 4;

    void Start()
    {
        if(meshGradient != null)
        {
            // Entry 3 is applied before sun times are known, so the mesh has a gradient from the
            // start.
            meshGradient.gradient = sunGradients[3].gradient;
            meshGradient.updateMeshColors();
        }
        
        if (sunInfoInstance == null)
        {
            hasLocationAccess();
        }

        getGradientInformation();
    }

    /***
     * 
     * Will attempt to set sunriseHour, sunriseMinute, sunsetHour and sunsetMinute
     * Will return true if successful.
     * 
     **/
    private bool hasLocationAccess()
    {
        bool didSucceed = false;

        // A positive result counts as success and triggers the one-time fetch of sunrise and
        // sunset.
        int result = External.DashboardStartLocationService();
        if (result > 0)
        {
            didSucceed = true;


            setTimeInformation();
        }

        return didSucceed;
    }

    /***
     * 
     * Grab the timestamps for sunrise and sunset and store it in fields
     * for the class.
     * 
     **/
    private void setTimeInformation()
    {
        
        if (sunInfoInstance == null)
        {
            sunInfoInstance = new SunInfo();

            sunInfoInstance.sunriseHour = External.DashboardGetSunriseHour();
            sunInfoInstance.sunriseMinute = External.DashboardGetSunriseMinute();
            sunInfoInstance.sunsetHour = External.DashboardGetSunsetHour();
            sunInfoInstance.sunsetMinute = External.DashboardGetSunsetMinute();
        }
    }

	/***
	 * 
	 * Sets the gradient from the information from the sun to the MeshGradient.
	 * 
	 **/
	private void getGradientInformation ()
	{

        if (sunInfoInstance != null)
        {
            int gradientIndex = 0;
            // hour component
            int currentHour = DateTime.Now.Hour;

            int currentMinute = DateTime.Now.Minute;

            float currentMinutes = getAccumulatedMinutes(currentHour, currentMinute);

            float sunriseMinutes = getAccumulatedMinutes(sunInfoInstance.sunriseHour, sunInfoInstance.sunriseMinute);
            float sunsetMinutes = getAccumulatedMinutes(sunInfoInstance.sunsetHour, sunInfoInstance.sunsetMinute);

            // is a day time
            if (currentMinutes >= sunriseMinutes && currentMinutes <= sunsetMinutes)
            {
                // Minutes from midnight between sunrise and sunset, inclusive, use the day bands.
                // Anything else, including early morning before sunrise, uses the night bands.
                gradientIndex = getGradientIndex(sunriseMinutes, sunsetMinutes, currentMinutes);
            }
            else
            {
                gradientIndex = getGradientIndex(sunriseMinutes, sunsetMinutes, currentMinutes, false);
            }

            sunInfoInstance.gradientIndex = gradientIndex;
         
            if (meshGradient != null)
            {
                // The colour setters store these values; a later first get recomputes the same
                // entry.
                meshGradient.gradient = sunGradients[gradientIndex].gradient;
                meshGradient.updateMeshColors();
                currentBuildingColor = sunGradients[gradientIndex].buildingColor;
                currentGroundColor = sunGradients[gradientIndex].groundColor;
            }

            if (backgroundCamera != null)
            {
                backgroundCamera.backgroundColor = sunGradients[gradientIndex].averageColor;
            }
        }
	}

    private int getGradientIndex(float sunriseMinutes, float sunsetMinutes, float currentMinutes, bool isDay = true)
    {
        float totalGradientLengthInMinutes = 0.0f;

        int loopStart = 0;
        int loopEnd = 12;

        float startOfLoopMinutes = 0.0f;

        if (isDay)
        {
            totalGradientLengthInMinutes = sunsetMinutes - sunriseMinutes;
            loopStart = 0;
            loopEnd = 6;
            startOfLoopMinutes = sunriseMinutes;
        }
        else
        {
            // Night length wraps past midnight: sunset 18:00 (1080) and sunrise 6:00 (360) give
            // 1440 - 1080 + 360 = 720 minutes.
            totalGradientLengthInMinutes = (float) MINUTES_IN_DAY - sunsetMinutes + sunriseMinutes;
            loopStart = 6;
            loopEnd = 12;
            startOfLoopMinutes = sunsetMinutes;
        }

        int gradientIndex = -1;

        int outOf48 = 24;

        float accumulatedSlices = 0;

        // Day covers entries 0 to 6 and night covers 6 to 12, both inclusive. Indices are taken
        // modulo the array length, so with 12 entries i = 12 wraps to entry 0.
        for (int i = 0 + loopStart; i <= loopEnd; i++)
        {
            float proportionOf48Slices = sunGradients[i % sunGradients.Length].slicesOutOf48 / outOf48;
            float lengthOfGradientInMinutes = proportionOf48Slices * totalGradientLengthInMinutes;
            float timeStamp = accumulatedSlices / outOf48 * totalGradientLengthInMinutes + startOfLoopMinutes;
            accumulatedSlices += sunGradients[i % sunGradients.Length].slicesOutOf48;
            // The first band is centred on the loop start. With 2 slices over a 720-minute day
            // starting at sunrise 360, it spans 330 to 390, and lowering the running total by one
            // slice makes the next band start at 390.
            if (i - loopStart == 0)
            {
                timeStamp = startOfLoopMinutes - lengthOfGradientInMinutes / 2.0f;
                accumulatedSlices--;
            }
            float endTimeStamp = timeStamp + lengthOfGradientInMinutes;

            // The second test repeats the range check with both ends wrapped past midnight; for
            // example, a night band from 1500 to 1560 matches 60 to 120.
            if (currentMinutes >= timeStamp && currentMinutes < endTimeStamp ||
                currentMinutes >= timeStamp % MINUTES_IN_DAY && currentMinutes < endTimeStamp % MINUTES_IN_DAY)
            {
                gradientIndex = i % sunGradients.Length;
                break;
            }
            else if (timeStamp % MINUTES_IN_DAY > endTimeStamp % MINUTES_IN_DAY)
            {
                // Here the wrapped band straddles midnight, so it matches minutes after its start
                // or before its wrapped end.
                if (currentMinutes > timeStamp && currentMinutes < MINUTES_IN_DAY || currentMinutes < endTimeStamp % MINUTES_IN_DAY && currentMinutes > 0)
                {
                    gradientIndex = i % sunGradients.Length;
                    break;
                }
            }
        }

        if (gradientIndex < 0)
        {
            // When no band matched, the first entry of the half is used: 0 for day, 6 for night.
            gradientIndex = loopStart % sunGradients.Length;
        }

        _indexToUse = gradientIndex;

        return gradientIndex;
    }

    private float getAccumulatedMinutes(int hour, int minute)
    {
        // For example, 6:30 becomes 6 * 60 + 30 = 390 minutes.
        float accumulatedMinutes = 0;

        accumulatedMinutes += hour * 60;
        accumulatedMinutes += minute;

        return accumulatedMinutes;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // False means the app is resuming. Location access is retried if it has not yet succeeded.
        if (!pauseStatus)
        {
            if (sunInfoInstance == null)
            {
                hasLocationAccess();
            }

            getGradientInformation();

            if (Unpaused != null)
            {
                Unpaused();
            }
        }
    }
}
