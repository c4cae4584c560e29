/*
 * Polls a configured URL on a timer while the static isActive flag is set. The connection is
 * marked lost only after checkNetworkCount consecutive failures, so one dropped request doesn't
 * flip isConnected. The instance registers itself as ins in Start. checkNetwork offers a one-off
 * test reported through a callback, separate from the failure counter.
 */
using System;
using System.Collections;
using UnityEngine;

public class NetworkConnectionStatus : MonoBehaviour
{
    public static NetworkConnectionStatus ins = null;
    public static bool isActive = false;
    public bool isConnected = true;
    public string checkNetworkURL;
    public float currentTime = 0;
    public float checkNetworkTime;
    public int numberError = 0;
    public int checkNetworkCount;

    // Use this for initialization
    void Start()
    {
        ins = this;
    }

    // Update is called once per frame
    void Update()
    {
        if (isActive == true)
        {
            currentTime += Time.deltaTime;
            // currentTime resets after each launch, so with checkNetworkTime 5 a request starts
            // roughly every five seconds; a slow request can still be running when the next one
            // starts.
            if (currentTime > checkNetworkTime)
            {
                StartCoroutine(_checkNetworkConnection());
                currentTime = 0;
            }
        }
    }

    public void checkNetwork(Action<bool> callback)
    {
        StartCoroutine(_checkNetworkConnectionOnce(callback));
    }

    IEnumerator _checkNetworkConnectionOnce(Action<bool> callback)
    {
        WWW www = new WWW(checkNetworkURL);
        yield return www;

        if (www.error != null)
        {
            callback(false);
        }
        else
        {
            callback(true);
        }
    }

    IEnumerator _checkNetworkConnection()
    {
        WWW www = new WWW(checkNetworkURL);
        yield return www;

        if (www.error != null)
        {
            numberError++;
        }
        else
        {
            numberError = 0;
        }

        // Example: with checkNetworkCount 3, two failures in a row keep isConnected true and the
        // third sets it false; any success resets the count to zero.
        if (numberError >= checkNetworkCount)
        {
            isConnected = false;
            Debug.Log("CHECKED NETWORK ERROR :: PING URL " + checkNetworkURL);
        }
        else
        {
            isConnected = true;
        }
    }

    public static void setActive(bool active)
    {
        isActive = active;
    }
}
