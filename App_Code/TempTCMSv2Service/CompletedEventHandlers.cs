namespace TempTCMSv2Service {
    
    /// <remarks/>
    public delegate void IsAliveCompletedEventHandler(object sender, IsAliveCompletedEventArgs e);
    
    /// <remarks/>
    public delegate void GetActivationKeyCompletedEventHandler(object sender, GetActivationKeyCompletedEventArgs e);
    
    /// <remarks/>
    public delegate void SendActivationKeyCompletedEventHandler(object sender, SendActivationKeyCompletedEventArgs e);
}
