/*
 * A serializable holder for one team's name and nothing else.
 */
using System;

[Serializable]
public class TeamSP
{
    public string teamName;
}
