<%@ page language="C#" autoeventwireup="true" inherits="modules_dymax, App_Web_4n3440qg" enableEventValidation="false" enableViewState="false" %>

<!-- BEGIN PAGE CONTENT -->
<div class="page-container login">
    <div class="page-body login-body">
        <div class="logo-wrapper login-logo-wrapper">
            <div class="header-left">
                <span>
                    <a id="clHome" href="#" runat="server">
                        <img id="imgHeaderLogo" src="" alt="" runat="server" />
                    </a>
                </span>
            </div>
        </div>
        <div class="w3-container login-container w3-display-middle">
            <br />
            <div class="w3-row">
                <div class="w3-col l12 s12 w3-white w3-round w3-border">
                    <div class="login-credentials">
                        <p class="w3-show s-k-l2">Username</p>
                        <input id="tbUsername" type="text" class="c-form-element-text w3-input w3-border" title="Username" data-use-default="true" runat="server" />
                        <p class="w3-show s-k-l2">Password</p>
                        <input id="tbPassword" type="password" class="c-form-element-text w3-input w3-border" title="Password" data-use-default="true" runat="server" />
                        <div class="remeberme">
                            <input id="cbRememberMe" type="checkbox" runat="server" />
                            <label for="cbRememberMe" class="s-k-l1">Remember Me</label>
                        </div>
                        <div class="keeponline">
                            <input id="cbKeepLoggedIn" type="checkbox" runat="server" />
                            <label for="cbKeepLoggedIn" class="s-k-l1">keep me online</label>
                        </div>
                        <a id="clSubmit" class="btn-lck-order" href="#" runat="server">Login</a>
                    </div>
                </div>
            </div>
        </div>
    </div>
</div>
<!-- END PAGE CONTENT -->
