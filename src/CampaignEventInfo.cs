/*
 * Serializable record that pairs a string event id with an integer campaign id.
 */
using System;

[Serializable]
public class CampaignEventInfo
{
    public string eventID;
    public int campaignID;
}
