<%@ WebService Language="C#" Class="ActivationStandIn.ActivationService" %>
