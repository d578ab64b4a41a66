/*
 * Holds the game's shared static state: the socket, role, role data and UI data, each created on
 * first access if unset, plus a log of the last ten messages. host and port come from environment
 * variables with built-in defaults. newSocket replaces the connection and the address, and
 * reConnection rebuilds the socket at most once per five seconds.
 */
using UnityEngine;
using System;
using game.GMsg;
using System.Net.Sockets;
using System.Collections.Generic;

public class Game : MonoBehaviour
{
    static UIData uiData;
    static RoleData _roleData;
    static Role _role;
    static GSocket gSocket;
    public static List<CMsg> listMsg = new List<CMsg>();

    /// <summary>
    /// GAME_HOST and GAME_PORT override the defaults; int.Parse throws at type initialisation if
    /// GAME_PORT is not a number.
    /// </summary>
    static string host = Environment.GetEnvironmentVariable("GAME_HOST") ?? "203.0.113.20";

    static int port = int.Parse(Environment.GetEnvironmentVariable("GAME_PORT") ?? "1034");



    /// <summary>
    /// Second count, from TickCount, of the last reconnection that went ahead.
    /// </summary>
    static int beforReconnTime = 0;

    public static int version = 1000;
    public static List<string> tis = new List<string>();

    public static void addTis(String stis)
    {
        tis.Add(stis);
        // Keeps only the ten newest entries; adding an eleventh removes the oldest.
        if (tis.Count > 10)
        {
            tis.RemoveAt(0);
        }
    }

    // Use this for initialization
    public void Start()
    {
        initLoginSocket();
    }
    public static void initLoginSocket()
    {
        gSocket = new GSocket(host, port);
    }
    public static void newSocket(string host, int port)
    {
        // Stores the new address so that the lazy socket getter and reConnection use it later.
        Game.host = host;
        Game.port = port;
        if (gSocket != null) gSocket.close();
        gSocket = new GSocket(host, port);
    }

    public static Role role
    {
        get
        {
            if (_role == null)
            {
                _role = new Role();
            }
            return _role;
        }
        set
        {
            _role = value;
        }
    }
    public static GSocket socket
    {
        get
        {
            if (gSocket == null)
            {
                gSocket = new GSocket(host, port);
            }
            return gSocket;
        }
        set
        {
            gSocket = value;
        }
    }
    public static UIData data
    {
        get
        {
            if (uiData == null)
            {
                uiData = new UIData();
            }
            return uiData;
        }
        set
        {
            uiData = value;
        }
    }
    public static RoleData roleData
    {
        get
        {
            if (_roleData == null)
            {
                _roleData = new RoleData();
            }
            return _roleData;
        }
        set
        {
            _roleData = value;
        }
    }
    public static void reConnection()
    {
        // TickCount is in milliseconds, so this gives seconds. Example: if the last reconnection
        // was at 100, a call at 103 is ignored and a call at 105 proceeds.
        int now = Environment.TickCount / 1000;
        if (Math.Abs(now - beforReconnTime) < 5)
        {
            return;
        }
        beforReconnTime = now;
        Debug.Log("reconnection...");
        gSocket.close();
        gSocket = new GSocket(host, port, true);
    }
}
