<%@ WebHandler Language="C#" Class="CaptchaImage" %>
