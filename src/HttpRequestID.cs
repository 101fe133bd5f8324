/*
 * Holds the action ID that MainScene's test request sends and uses as its key.
 */
using UnityEngine;

public class HttpRequestID
{
    public static int mREQUEST_TEST_ID = 1010;
}
