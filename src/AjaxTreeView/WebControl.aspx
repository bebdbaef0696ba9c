<%@ Page Language="C#" AutoEventWireup="false" Inherits="AjaxTreeView.WebControl" %>
